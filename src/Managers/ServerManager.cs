/*
 * Stores the player profile, chests and tutorial progress as JSON strings in PlayerPrefs. Awake
 * loads each object in place, creating a starter profile when none is stored. Only then does it
 * subscribe the save methods to the objects' change events, so each later change rewrites its
 * whole key, while events raised during loading are not handled here.
 */
using UnityEngine;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class ServerManager : MonoBehaviour, IBaseManager
    {
        private void Awake()
        {
            LoadUser();
            LoadChests();
            LoadTutorial();

            GameManager.instance.Dynamic.God.UserDataChangedEvent.AddListener(SaveUser);
            GameManager.instance.Dynamic.God.Statistics.DataChangedEvent.AddListener(SaveUser);

            GameManager.instance.Dynamic.Chests.ChestsDataChangedEvent.AddListener(SaveChests);

            GameManager.instance.Dynamic.Tutorial.DataChangedEvent.AddListener(SaveTutorial);
        }
        
        public void ClearAll()
        {
            // Deletes every PlayerPrefs key, not only the three used here; objects already in
            // memory keep their values.
            PlayerPrefs.DeleteAll();
        }

        void LoadUser()
        {
            if (PlayerPrefs.HasKey(UserPrefs.God))
            {
                // FromJsonOverwrite writes the stored fields into the existing object, so fields
                // absent from the JSON keep their current values.
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(UserPrefs.God), GameManager.instance.Dynamic.God);
                return;
            }

            // With no saved profile, a new player gets the first car selected and owned, 100 of
            // the soft resource and 5 of the hard one, and a registration event is sent.
            string firstCarIdent = GameManager.instance.Static.GameParams.FirstCarIdent;

            GameManager.instance.Dynamic.God.CurrentCarIdent = firstCarIdent;
            GameManager.instance.Dynamic.God.AddItemAmount(ChestPartItemType.Car, firstCarIdent, 1);
            GameManager.instance.Dynamic.God.AddItemAmount(ChestPartItemType.Resource, GameManager.instance.Static.GameParams.SoftResourceIdent, 100);
            GameManager.instance.Dynamic.God.AddItemAmount(ChestPartItemType.Resource, GameManager.instance.Static.GameParams.HardResourceIdent, 5);

            GameManager.instance.Analytics.SendRegistrationCompleted();
        }

        void LoadChests()
        {
            if (PlayerPrefs.HasKey(UserPrefs.Chests))
            {
                // With no saved key, the object stays at its defaults.
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(UserPrefs.Chests), GameManager.instance.Dynamic.Chests);
            }
        }

        void LoadTutorial()
        {
            if (PlayerPrefs.HasKey(UserPrefs.Tutorial))
            {
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(UserPrefs.Tutorial), GameManager.instance.Dynamic.Tutorial);
            }
        }

        void SaveUser()
        {
            // The whole profile is saved on every profile or statistics change, and the JSON is
            // logged.
            var str = JsonUtility.ToJson(GameManager.instance.Dynamic.God);
            
            PlayerPrefs.SetString(UserPrefs.God, str);

            Debug.Log(str);
        }

        void SaveChests()
        {
            string str = JsonUtility.ToJson(GameManager.instance.Dynamic.Chests);

            PlayerPrefs.SetString(UserPrefs.Chests, str);
        }

        void SaveTutorial()
        {
            string str = JsonUtility.ToJson(GameManager.instance.Dynamic.Tutorial);

            PlayerPrefs.SetString(UserPrefs.Tutorial, str);
        }
    }
}
