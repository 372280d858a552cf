/*
 * Drives scene changes and room joins, sending an analytics event at each stage. Starting a game
 * first asks the game server for a room; a one-shot RoomConnected listener then switches to that
 * room's scene. Every switch goes through SwitchToScene, which waits for any running Initiate fade
 * to end before fading to the new scene. It remembers that scene, so GetNextOrCurrentState reports
 * it while the fade runs.
 */
using System.Collections;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class ScenesManager : MonoBehaviour, IBaseManager
    {
        string _nextSceneName;

        void Start()
        {
            StartCoroutine(StartInternal());
        }

        IEnumerator StartInternal()
        {
            // After a 1.5 second wait, the Preloader scene moves on to the main menu, and any
            // other scene except MainMenu is taken as a room name to join.
            yield return new WaitForSeconds(1.5f);
            if (GetCurrentState() == "Preloader")
            {
                ShowMainMenu();
            }
            else if (GetCurrentState() != "MainMenu")
            {
                StartGame(GetCurrentState());
            }
        }

        public string GetNextOrCurrentState()
        {
            // During a fade the active scene is still the old one, so the fade's target is
            // returned instead.
            if (!Initiate.areWeFading)
            {
                return GetCurrentState();
            }

            return _nextSceneName;
        }

        public string GetCurrentState()
        {
            return SceneManager.GetActiveScene().name;
        }

        public void ShowTutotial()
        {
            StartGame("Tutorial");
        }

        public void ShowMainMenu()
        {
            SwitchToScene("MainMenu");
        }

        public void StartRandomGame()
        {
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("battle:search:random:started"));

            // The LevelPreloader scene is shown while a random room is found; the listener is
            // attached before connecting so the connection event is not missed.
            SwitchToScene("LevelPreloader");
            GameManager.instance.GameServer.RoomConnected.AddListener(OnRandomRoomConnected);
            GameManager.instance.GameServer.ConnectToRandomRoom();
        }

        public void StartGame(string sceneName)
        {
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:search:{sceneName}:started"));

            GameManager.instance.GameServer.RoomConnected.AddListener(OnRoomConnected);
            GameManager.instance.GameServer.ConnectToRoom(sceneName);
        }

        public void ExitGame()
        {
            string roomSceneName = GameManager.instance.GameServer.CurrentRoomSceneName as string;

            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:play:{roomSceneName}:completed"));

            GameManager.instance.GameServer.ExitRoom();
            GameManager.instance.Scenes.ShowMainMenu();
        }

        /// <summary>
        /// Leaves the current room, then joins the room for the named scene, or a random room when
        /// no name is given.
        /// </summary>
        public void RestartGame(string nextSceneName = null)
        {
            string roomSceneName = GameManager.instance.GameServer.CurrentRoomSceneName as string;

            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:play:{roomSceneName}:completed"));

            GameManager.instance.GameServer.ExitRoom();
            if (nextSceneName != null)
            {
                StartGame(nextSceneName);
            }
            else
            {
                StartRandomGame();
            }
        }

        void OnRandomRoomConnected()
        {
            // The listener removes itself, so each connect request leads to one scene switch.
            GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRandomRoomConnected);

            string roomSceneName = GameManager.instance.GameServer.CurrentRoomSceneName as string;
            SwitchToScene(roomSceneName);

            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:search:random:completed"));
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:play:{roomSceneName}:started"));
        }

        void OnRoomConnected()
        {
            GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);

            string roomSceneName = GameManager.instance.GameServer.CurrentRoomSceneName as string;
            SwitchToScene(roomSceneName);

            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:search:{roomSceneName}:completed"));
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent($"battle:play:{roomSceneName}:started"));
        }

        void SwitchToScene(string sceneName)
        {
            // A request for the scene already shown, or already being faded to, is dropped.
            if (GetNextOrCurrentState() == sceneName)
            {
                return;
            }

            // Stopping all coroutines cancels a switch still waiting on an earlier fade, so only
            // the latest request is carried out.
            StopAllCoroutines();
            StartCoroutine(switchToSceneInternal(sceneName));
        }

        IEnumerator switchToSceneInternal(string sceneName)
        {
            // Polls in real time, so the wait is unaffected by Time.timeScale.
            while (Initiate.areWeFading)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }

            _nextSceneName = sceneName;
            Initiate.Fade(sceneName, Color.white, 2.0f);

            yield return null;
        }
    }
}
