using System.Linq;
using Cinemachine;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Level.Loot;
using ru.alvivex.multiplayer_cars.Level.Spawn;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Managers.Level;
using ru.alvivex.multiplayer_cars.UI;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.OffscreenIndicator;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Support
{
    /// <summary>
    /// The level scenes as the Unity player loads them: only the objects LevelManager and its
    /// managers look up. Use: Game.PlayCity(), or Level.Use(); Start(Level.Scenes); Level.Play(scene).
    /// </summary>
    public static class Level
    {
        public static readonly string[] Scenes = { "Preloader", "MainMenu", "LevelPreloader", "Tutorial", "City", "Arena", "Skyscraper" };
        public static readonly string[] Levels = { "Tutorial", "City", "Arena", "Skyscraper" };

        public static readonly Vector3 WeaponBoxAt = new Vector3(0, 0, -30), SpeedUpAt = new Vector3(30, 0, 0);

        /// <summary>Gives every level scene its builder; with skipTutorial the saved tutorial is complete.</summary>
        public static void Use(bool skipTutorial = true)
        {
            foreach (string scene in Levels)
            {
                Host.SetSceneBuilder(scene, Build);
            }
            if (skipTutorial)
            {
                PlayerPrefs.SetString(UserPrefs.Tutorial, "{\"_isComplete\":true}");
            }
        }

        /// <summary>Builds the active scene's level objects (a scene builder for Host.SetSceneBuilder).</summary>
        public static void Build()
        {
            GameObject ui = Make("GameUI", null);
            ui.SetActive(false);
            Make("FireButton", ui).AddComponent<Button>();
            Make("RotateButtons", ui).AddComponent<CanvasGroup>();
            Make("LeftButton", ui).AddComponent<TouchButton>();
            Make("RightButton", ui).AddComponent<TouchButton>();
            GameObject panel = Make("LeaderboardPanel", ui);
            panel.AddComponent<CanvasGroup>();
            Make("LeaderboardText", panel).AddComponent<TextMeshProUGUI>();
            foreach (string name in new[] { "MainVirtualCamera1", "MainVirtualCamera2" })
            {
                GameObject cam = Make(name, null);
                cam.AddComponent<CinemachineVirtualCamera>();
                cam.AddComponent<CinemachineCameraShaker>();
            }

            // As in the scene file: the fields are set before the object's scripts wake, and
            // LevelManager comes last on the object, so it is gone last when the level unloads.
            GameObject level = Make("Level", null);
            level.SetActive(false);
            var cameras = level.AddComponent<LevelCameraManager>();
            var input = level.AddComponent<LevelInputManager>();
            var cars = level.AddComponent<LevelCarsManager>();
            var spawns = level.AddComponent<LevelCarSpawnsManager>();
            var bots = level.AddComponent<LevelBotsManager>();
            var score = level.AddComponent<LevelIncreaseScoreManager>();
            var replay = level.AddComponent<LevelReplayManager>();
            var board = level.AddComponent<LevelLeaderboardManager>();
            LevelManager manager = level.AddComponent<LevelManager>();
            manager.LevelCameraManager = cameras;
            manager.LevelInputManager = input;
            manager.LevelCarsManager = cars;
            manager.LevelCarSpawnsManager = spawns;
            manager.LevelBotsManager = bots;
            manager.LevelIncreaseScoreManager = score;
            manager.LevelReplayManager = replay;
            manager.LevelLeaderboardManager = board;
            level.SetActive(true);

            // The one car spawn: cars appear at x -5..5, y 0, z 25..35.
            GameObject spawn = Make("CarSpawn", null);
            spawn.transform.position = new Vector3(0, -1, 30);
            GameObject mesh = Make("Mesh", spawn);
            mesh.transform.localPosition = new Vector3(0, 1, 0);
            mesh.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10, 0, 10)) };
            spawn.AddComponent<CarSpawn>();

            GameObject boxes = Make("WeaponBoxSpawn", null);
            boxes.transform.position = WeaponBoxAt;
            boxes.SetActive(false);
            boxes.AddComponent<PhotonView>().viewID = 1;
            boxes.AddComponent<NetworkSpawnableObject>().InstancePrefab = Resources.Load<GameObject>("Prefabs/Loot/WeaponBox");
            boxes.SetActive(true);

            GameObject platform = Make("SpeedUpPlatform", null);
            platform.transform.position = SpeedUpAt;
            platform.layer = 11;
            platform.AddComponent<BoxCollider>().isTrigger = true;
            platform.AddComponent<SpeedUpPlatform>().DestroyOnLoot = false;

            if (SceneManager.GetActiveScene().name == "Tutorial")
            {
                // The tutorial's own: the arrow (its Body) at the fire button, a UI element as
                // the button is, and the off-screen indicator.
                ui.transform.Find("FireButton").gameObject.AddComponent<RectTransform>();
                Make("Body", Make("TutorialArrow", ui));
                Make("OffScreenIndicator", null).AddComponent<OffscreenIndicator>();
            }
        }

        /// <summary>From the main menu, a named game; returns the player's car once it is in the level.</summary>
        public static GameObject Play(string scene)
        {
            Until(() => SceneManager.GetActiveScene().name == "MainMenu" && !Initiate.areWeFading);
            GameManager.instance.Scenes.StartGame(scene);
            return PlayerCar();
        }

        /// <summary>Runs until the level holds the player's car and returns it.</summary>
        public static GameObject PlayerCar()
        {
            Until(() => GameManager.instance.CurrentLevel && GameManager.instance.CurrentLevel.LevelCarsManager.GetGodCar() && !Initiate.areWeFading);
            return GameManager.instance.CurrentLevel.LevelCarsManager.GetGodCar();
        }

        public static GameObject[] Bots() =>
            GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars().Where(c => !c.GetComponent<CarData>().IsGod).ToArray();

        /// <summary>A car's Body: its colliders, what pickups and hits touch.</summary>
        public static GameObject Body(GameObject car) => GameObjectUtils.FindDescendentTransform(car.transform, "Body").gameObject;

        /// <summary>Steps frames until the condition holds, at most 30 simulated seconds.</summary>
        public static void Until(System.Func<bool> done)
        {
            for (int i = 0; i < 1800 && !done(); i++)
            {
                Host.Step();
            }
            Assert.True(done());
        }

        private static GameObject Make(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            if (parent)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }
    }
}
