using System;
using System.IO;
using ru.alvivex.multiplayer_cars.Managers;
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

        protected Game()
        {
            Host.Reset();
            Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            Host.PlayerPrefsPath = PrefsPath;
        }

        protected static GameManager Manager => GameManager.instance;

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
            Host.Reset();
            Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            Host.PlayerPrefsPath = PrefsPath;
            return Start(scenes);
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
