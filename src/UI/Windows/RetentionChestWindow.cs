/*
 * A window whose only wiring is OpenChestButton. Init attaches a listener that starts a random
 * game through the scene manager when the button is clicked.
 */
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class RetentionChestWindow : BaseWindow
    {
        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/RetentionChestWindow");
        }

        protected override void Init()
        {
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "OpenChestButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                GameManager.instance.Scenes.StartRandomGame();
            });
        }
    }
}
