/*
 * Records a replay GIF for the session. Once the room is connected, it starts GIF capture and
 * listens for removed cars. Capture is stopped one second after the player's car is removed or
 * after the player kills another car. HasReplay is then set, which lets LevelIncreaseScoreManager
 * offer the share reward.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	public class LevelReplayManager : MonoBehaviour
	{
		private bool _hasReplay;


		public bool HasReplay {
			get => _hasReplay;
			set => _hasReplay = value;
		}


		private void Start() {
			if (GameManager.instance.GameServer.CurrentRoom != null) {
				StartGame();
			} else {
				GameManager.instance.GameServer.RoomConnected.AddListener(OnRoomConnected);
			}
		}


		private void OnDestroy() {
			// LevelManager may be gone first and have cleared CurrentLevel.
			if (GameManager.instance.CurrentLevel) {
				GameManager.instance.CurrentLevel.LevelCarsManager.CarRemovedEvent.RemoveListener(OnCarRemoved);
			}
			GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);
		}


		private void OnRoomConnected() {
			GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);
			StartGame();
		}


		private void StartGame() {
			GameManager.instance.CurrentLevel.LevelCarsManager.CarRemovedEvent.AddListener(OnCarRemoved);
			GameManager.instance.GifManager.StartGif();
		}


		private void OnCarRemoved(GameObject car) {
			if (car.GetComponent<CarData>().IsGod) {
				// The player's own removal schedules a stop only if none is pending. Each kill by
				// the player calls ProcessReplay without checking HasReplay, so every kill
				// schedules another stop.
				if (!HasReplay) {
					ProcessReplay();
				}
			} else {
				Health health = car.GetComponent<Health>();
				if (!health.IsAlive && health.LastDamageBy) {
					CarData otherCarData = health.LastDamageBy.GetComponent<CarData>();
					if (otherCarData && otherCarData.IsGod) {
						ProcessReplay();
					}
				}
			}
		}


		private void ProcessReplay() {
			// The one-second delay keeps recording briefly after the event, while HasReplay
			// becomes true at once, before StopGif runs.
			Invoke("CompleteReplay", 1.0f);
			HasReplay = true;
		}


		private void CompleteReplay() {
			GameManager.instance.GifManager.StopGif();
		}
	}
}
