using System;
using System.IO;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support
{
    /// <summary>
    /// What the Unity player does for the tests: a fresh engine, the game's Resources, a PlayerPrefs
    /// file of the test's own, and the scenes that exist. Each test class derives from it.
    /// </summary>
    public abstract class Game : IDisposable
    {
        protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

        protected Game() => Boot();

        private void Boot()
        {
            Host.Reset();
            Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            Host.PlayerPrefsPath = PrefsPath;
        }

        protected static GameManager Manager => GameManager.instance;

        protected static GameObject Find(string path) => GameObjectUtils.FindDescendentTransformByPathOnRootTransform(path).gameObject;

        protected static Camera MainCamera() => new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        /// <summary>
        /// The start: Preloader with GameManager, as examples/Host does. A test that does not want
        /// the tutorial marks it complete in the saved prefs first.
        /// </summary>
        protected GameManager Start(params string[] scenes)
        {
            Host.SetScenes(scenes.Length > 0 ? scenes : new[] { "Preloader" });
            Host.SetSceneBuilder("Preloader", () => new GameObject("GameManager").AddComponent<GameManager>());
            Host.LoadScene("Preloader");
            Host.Step();
            return GameManager.instance;
        }

        /// <summary>
        /// Starts the engine anew on the same PlayerPrefs file, as a second launch does.
        /// </summary>
        protected GameManager Restart(params string[] scenes)
        {
            Boot();
            return Start(scenes);
        }

        /// <summary>
        /// The start with the level scenes and the tutorial done, then a City game from the main
        /// menu; before runs once the managers are up. Returns the player's car.
        /// </summary>
        protected GameObject PlayCity(Action before = null)
        {
            Level.Use();
            Start(Level.Scenes);
            before?.Invoke();
            return Level.Play("City");
        }

        /// <summary>A City game half a second in, and its first bot.</summary>
        protected GameObject PlayCity(out GameObject bot)
        {
            GameObject car = PlayCity();
            Host.Run(0.5f);
            bot = Level.Bots()[0];
            return car;
        }

        protected static void AssertNoException()
        {
            Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception"));
        }

        public void Dispose()
        {
            Host.Reset();
            File.Delete(PrefsPath);
        }
    }
}
