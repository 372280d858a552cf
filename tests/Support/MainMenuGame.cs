/*
 * Builds the MainMenu scene objects that the menu managers look up by name, and gives tests
 * helpers to enter that scene and read or click its parts. EnterMainMenu writes prefs with the
 * tutorial complete and registers Build as the MainMenu builder. It then starts from Preloader and
 * waits until the scene manager reports MainMenu. ShownCar and its helpers read the car copies
 * made from BaseCarContainer. The names and nesting here are what the lookups use, so renaming or
 * moving an object breaks them.
 */
using System;
using System.IO;
using Cinemachine;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.UI.MainMenu;
using ru.alvivex.multiplayer_cars.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Support
{
    /// <summary>
    /// The MainMenu scene, which is not written: just the objects that MainMenuManager and the
    /// managers it adds (chests, coins, garage) look up by name, as the Unity player loads them.
    /// </summary>
    public abstract class MainMenuGame : Game
    {
        /// <summary>
        /// The start with the tutorial done fades to MainMenu; before runs when the managers are
        /// up, before the menu starts.
        /// </summary>
        protected void EnterMainMenu(Action before = null)
        {
            // Written before Start so the prefs are read at startup; the tutorial entry is itself
            // a JSON string with _isComplete true.
            File.WriteAllText(PrefsPath, "{\"tutorial\":\"{\\\"_isComplete\\\":true}\"}");
            Host.SetSceneBuilder("MainMenu", Build);
            Start("Preloader", "MainMenu");
            before?.Invoke();
            Level.Until(() => Manager.Scenes.GetCurrentState() == "MainMenu");
            // One more step after the state switch before the test reads the menu.
            Host.Step();
        }

        /// <summary>The saved chests: the free (retention) chest, opened once that many seconds ago.</summary>
        protected static void OpenedSecondsAgo(uint seconds) => JsonUtility.FromJsonOverwrite("{\"_chests\":[{\"Ident\":\"retention\",\"Tries\":1,\"LastUpdateTime\":"
            + (TimeUtils.EpochNow - seconds) + "}]}", Manager.Dynamic.Chests);

        protected static string Text(string path) => Find(path).GetComponent<TextMeshProUGUI>().text;

        protected static void Click(string path) => Find(path).GetComponent<Button>().onClick.Invoke();

        /// <summary>
        /// Parents without keeping world position (false), so the child takes local coordinates,
        /// then adds each component type.
        /// </summary>
        private static Transform Add(Transform parent, string name, params Type[] types)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (Type type in types)
            {
                go.AddComponent(type);
            }
            return go.transform;
        }

        /// <summary>
        /// The newest copy of CarsContainer.BaseCarContainer: the car the garage shows.
        /// </summary>
        protected static Transform ShownCar()
        {
            Transform cars = Find("CarsContainer").transform;
            // The last child is taken, so the copies must be appended after the position markers
            // and the template.
            return cars.GetChild(cars.childCount - 1);
        }

        protected static string ShownCarName() => ShownCar().FindDescendentTransformByPath("CarContainer").GetChild(0).name;

        protected static GameObject ShownLock() => ShownCar().FindDescendentTransformByPath("LockContainer").gameObject;

        // A menu, hidden until BaseMainMenuManager.ShowSomeMenu fades it in: its Canvas holds the content.
        private static Transform Menu(Transform root, string name, params string[] buttons)
        {
            Transform menu = Add(root, name);
            menu.gameObject.SetActive(false);
            Transform canvas = Add(menu, "Canvas", typeof(Canvas), typeof(CanvasGroup));
            foreach (string button in buttons)
            {
                Add(canvas, button, typeof(Button));
            }
            return canvas;
        }

        private static void Build()
        {
            MainCamera();
            Transform root = Add(null, "MainMenuManager", typeof(MainMenuManager));
            // Buttons are added in order, so OnlineButton is the canvas's child 6, which the next
            // two lines depend on.
            Transform menu = Menu(root, "MainMenu", "PlayButton", "PlayMenuButton", "CarsButton", "LeaderboardButton",
                "AchievementButton", "SettingsButton", "OnlineButton");
            Add(menu.GetChild(6), "OnlineImage");
            Add(menu.GetChild(6), "OfflineImage");
            Add(menu, "UserNameInputField", typeof(TMP_InputField));
            foreach (string counter in new[] { "SoftMoney", "HardMoney", "Experience" })
            {
                Transform c = Add(root, counter);
                Add(c, "Button", typeof(Button));
                Add(c, "CountField", typeof(TextMeshProUGUI));
                // HardMoney gets only Button and CountField; SoftMoney also gets an Icon, and
                // Experience a LevelField.
                if (counter != "HardMoney")
                {
                    Add(c, counter == "SoftMoney" ? "Icon" : "LevelField", typeof(TextMeshProUGUI));
                }
            }
            Transform cameras = Add(root, "Cameras");
            foreach (string camera in new[] { "Main", "Cars", "RetentionChest", "AllCarsChest" })
            {
                Add(cameras, camera + "VirtualCamera", typeof(CinemachineVirtualCamera));
            }
            foreach (string chest in new[] { "RetentionChest", "AllCarsChest" })
            {
                Transform c = Add(root, chest);
                Transform body = Add(c, "Body", typeof(BoxCollider), typeof(ObjectButton));
                Add(Add(body, "Container", typeof(DOTweenVisualManager)), "Animation", typeof(Animation));
                Add(Add(Add(c, "Popup"), "Panel"), "Text", typeof(TextMeshProUGUI));
                // Each chest gets its own open menu holding a get-reward button.
                Menu(root, "Open" + chest + "Menu", "GetChestRewardButton");
            }
            // Only the retention chest has a GoldContainer.
            Add(Find(root, "RetentionChest"), "GoldContainer");
            Add(Menu(root, "RewardRetentionChestMenu"), "CoinsCountField", typeof(TextMeshProUGUI));
            Transform cars = Menu(root, "CarsMenu", "UnlockButton", "SelectButton", "TuningButton", "CloseButton");
            Transform scroll = Add(cars, "ScrollPanel");
            Add(scroll, "PrevCarButton", typeof(Button));
            Add(scroll, "NextCarButton", typeof(Button));
            Add(cars, "SelectPanel");
            Add(cars, "LockPanel");
            Add(Add(cars, "CarsCountPanel"), "CarsCount", typeof(TextMeshProUGUI));

            Transform container = Add(null, "CarsContainer");
            // Previous at x -5, current at the origin, next at x 5.
            Add(container, "PrevCarPosition").position = new Vector3(-5, 0, 0);
            Add(container, "CurrentCarPosition");
            Add(container, "NextCarPosition").position = new Vector3(5, 0, 0);
            Transform baseCar = Add(container, "BaseCarContainer", typeof(UnlockCarManager));
            Add(baseCar, "CarContainer");
            Transform carLock = Add(baseCar, "LockContainer", typeof(Rigidbody));
            // Kinematic, so physics does not move the lock.
            carLock.GetComponent<Rigidbody>().isKinematic = true;
            // Gives the lock body an empty one-second clip named Unlock.
            Add(carLock, "Body", typeof(Animation)).GetComponent<Animation>().AddClip(new AnimationClip { length = 1 }, "Unlock");
            // The template stays inactive; the garage shows its copies.
            baseCar.gameObject.SetActive(false);
        }

        /// <summary>
        /// Searches all descendants of root for the first object with that name.
        /// </summary>
        private static Transform Find(Transform root, string name) => GameObjectUtils.FindDescendentTransform(root, name);
    }
}
