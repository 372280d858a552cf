/*
 * Plays a named City game, then restarts four times into random games. Each restart must land in
 * City, Arena or Skyscraper and must not repeat the scene just left. The room and the message
 * queue must follow the loaded scene, and a completed-play event must be logged for the scene
 * left. Exiting clears the room, returns to MainMenu and logs that event for the last scene.
 */
using System.Collections.Generic;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Match
{
    public class MatchmakingTests : Game
    {
        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// The loaded scene, the game server's room scene and a running Photon message queue must
        /// all agree.
        /// </summary>
        static void AssertInRoomOf(string scene)
        {
            Assert.Equal(scene, Scene);
            Assert.Equal(scene, Manager.GameServer.CurrentRoomSceneName);
            Assert.True(PhotonNetwork.isMessageQueueRunning);
        }

        [Fact]
        public void NamedThenRandomGamesNeverRepeatTheLastSceneAndLeavingSendsTheAnalytics()
        {
            PlayCity();
            AssertInRoomOf("City");

            var played = new List<string> { "City" };
            for (int i = 0; i < 4; i++)
            {
                Manager.Scenes.RestartGame();
                Level.Until(() => Scene == "LevelPreloader");
                Level.PlayerCar();
                Assert.Contains(Scene, new[] { "City", "Arena", "Skyscraper" });
                // The last entry of played is the scene before this restart, so the new pick must
                // differ from it.
                Assert.NotEqual(played[played.Count - 1], Scene);
                AssertInRoomOf(Scene);
                Assert.Contains(Host.Log, l => l.Contains($"battle:play:{played[played.Count - 1]}:completed"));
                played.Add(Scene);
            }

            Manager.Scenes.ExitGame();
            Assert.Null(Manager.GameServer.CurrentRoom);
            Level.Until(() => Scene == "MainMenu");
            Assert.Contains(Host.Log, l => l.Contains($"battle:play:{played[4]}:completed"));
            AssertNoException();
        }
    }
}
