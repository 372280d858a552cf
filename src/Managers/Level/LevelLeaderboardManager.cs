/*
 * Shows a top-three medal leaderboard once the game server room is connected, with the player's
 * own car in green. It listens to the cars manager's add and remove events and to each car's
 * MedalsCountChangedEvent, and rebuilds the whole text on any of them. If the player is outside
 * the top three, their row is added below with its real rank, set apart by separator lines.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Utils;
using TMPro;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	public class LevelLeaderboardManager : MonoBehaviour
	{
		private GameObject _leaderboardPanel;
		private TMP_Text _leaderboardText;


		private void Awake() {
			_leaderboardPanel = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameUI.LeaderboardPanel").gameObject;
			_leaderboardText = GameObjectUtils.FindDescendentTransform(_leaderboardPanel.transform, "LeaderboardText").GetComponent<TMP_Text>();
			// The panel stays hidden until OnRoomConnected shows it.
			_leaderboardPanel.SetActive(false);
		}


		private void Start() {
			if (GameManager.instance.GameServer.CurrentRoom != null) {
				OnRoomConnected();
			} else {
				GameManager.instance.GameServer.RoomConnected.AddListener(OnRoomConnected);
			}

			// The player's car and the first bot are added before this Start runs.
			foreach (GameObject car in GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars()) {
				car.GetComponent<CarData>().MedalsCountChangedEvent += OnMedalsCountChanged;
			}
			GameManager.instance.CurrentLevel.LevelCarsManager.CarAddedEvent.AddListener(OnCarAdded);
			// Cars added later are hooked to the medals event in OnCarAdded, and removed cars are
			// unhooked in OnCarRemoved.
			GameManager.instance.CurrentLevel.LevelCarsManager.CarRemovedEvent.AddListener(OnCarRemoved);
		}


		private void OnDestroy() {
			GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);
			// LevelManager may be gone first and have cleared CurrentLevel.
			if (GameManager.instance.CurrentLevel) {
				GameManager.instance.CurrentLevel.LevelCarsManager.CarAddedEvent.RemoveListener(OnCarAdded);
				GameManager.instance.CurrentLevel.LevelCarsManager.CarRemovedEvent.RemoveListener(OnCarRemoved);
			}
		}


		private void OnRoomConnected() {
			CanvasGroup canvasGroup = _leaderboardPanel.GetComponent<CanvasGroup>();
			// Alpha is reset before the panel is activated, so it fades in from invisible over
			// five seconds instead of flashing fully opaque.
			canvasGroup.alpha = 0.0f;
			canvasGroup.DOFade(1.0f, 5.0f).SetEase(Ease.InCubic);
			_leaderboardPanel.SetActive(true);
			UpdateLeaderboard();
		}


		private void OnCarAdded(GameObject car) {
			UpdateLeaderboard();
			car.GetComponent<CarData>().MedalsCountChangedEvent += OnMedalsCountChanged;
		}


		private void OnCarRemoved(GameObject car) {
			UpdateLeaderboard();
			car.GetComponent<CarData>().MedalsCountChangedEvent -= OnMedalsCountChanged;
		}


		/// <summary>
		/// The medal count passed in is ignored; the board is always rebuilt from every car's
		/// current data.
		/// </summary>
		private void OnMedalsCountChanged(int medals) {
			UpdateLeaderboard();
		}


		private void UpdateLeaderboard() {
			List<GameObject> cars = GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars();
			// Sorts the manager's own list in place, which also reorders what GetAllCars returns
			// elsewhere. More medals come first; on a tie, names are ordered descending while
			// ignoring case, so "Bob" comes before "amy".
			cars.Sort(delegate (GameObject carA, GameObject carB) {
				CarData dataA = carA.GetComponent<CarData>();
				CarData dataB = carB.GetComponent<CarData>();
				if (dataA.Medals != dataB.Medals) {
					return dataB.Medals - dataA.Medals;
				}
				return String.Compare(dataB.UserName, dataA.UserName, StringComparison.OrdinalIgnoreCase);
			});

			string leaderboardText = "";

			const int maxCarsCount = 3;
			// With fewer than three cars, only that many rows are written, and the loop below does
			// not run.
			int carsCount = Math.Min(maxCarsCount, cars.Count);
			bool isGodOnTop = false;
			for (int i = 0; i < carsCount; i++) {
				CarData data = cars[i].GetComponent<CarData>();
				string userName = data.UserName;
				if (data.IsGod) {
					userName = "<color=\"green\">" + userName + "</color>";
					isGodOnTop = true;
				}
				string rank = (i + 1).ToString();
				rank = "<b>" + rank + "</b>";
				// Each row is a bold rank, the name, two spaces, then the medal count immediately
				// followed by the medal resource name, e.g. "1 name  12" plus that name.
				leaderboardText = leaderboardText +
					rank + " " + userName + "  " + data.Medals.ToString() + GameManager.instance.Static.GameParams.GetMedalResourceData().Name + "\n";
			}

			if (!isGodOnTop) {
				// Reached only when there are more than three cars. The player's row keeps its
				// true rank, e.g. fifth place writes "---", then the row for rank 5, then another
				// "---" if any cars rank below.
				for (int i = carsCount; i < cars.Count; i++) {
					CarData data = cars[i].GetComponent<CarData>();
					if (data.IsGod) {
						if (i >= maxCarsCount) {
							leaderboardText = leaderboardText + "---\n";
						}

						string userName = data.UserName;
						userName = "<color=\"green\">" + userName + "</color>";
						string rank = (i + 1).ToString();
						rank = "<b>" + rank + "</b>";
						leaderboardText = leaderboardText +
							rank + " " + userName + "  " + data.Medals.ToString() + GameManager.instance.Static.GameParams.GetMedalResourceData().Name + "\n";

						if (i < cars.Count - 1) {
							leaderboardText = leaderboardText + "---\n";
						}
					}
				}
			}

			_leaderboardText.text = leaderboardText;
		}
	}
}
