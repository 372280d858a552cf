/*
 * Runs one level session. In Awake it registers itself as GameManager's current level. Once the
 * game server room is connected, it spawns the player's car through the server, wires the car to
 * input, camera and UI, and records a game start. When that car dies, it unhooks the car's events,
 * adds the earned medals to soft money, stores the score and opens the finish window after one
 * second. It also counts kills made by the player and fires on the "Fire" input button.
 */
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.Attributes;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	[ScriptOrder(-1)]
	public class LevelManager : MonoBehaviour
	{
		public LevelCameraManager LevelCameraManager;
		public LevelInputManager LevelInputManager;
		public LevelBotsManager LevelBotsManager;
		public LevelCarsManager LevelCarsManager;
		public LevelCarSpawnsManager LevelCarSpawnsManager;
		public LevelIncreaseScoreManager LevelIncreaseScoreManager;
		public LevelReplayManager LevelReplayManager;
		public LevelLeaderboardManager LevelLeaderboardManager;

		private GameObject _userCar;
		private int _userCarScore;


		private void Awake() {
			// The other level managers reach this instance through CurrentLevel; OnDestroy sets it
			// back to null, which is why they check it before unsubscribing.
			GameManager.instance.CurrentLevel = this;
		}


		private void Start() {
			if (GameManager.instance.GameServer.CurrentRoom != null) {
				StartGame();
			} else {
				GameManager.instance.GameServer.RoomConnected.AddListener(OnRoomConnected);
			}
		}


		private void OnDestroy() {
			// Cancels a pending ShowFinishGameWindow if the level is destroyed within the
			// one-second delay.
			CancelInvoke();
			GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);
			GameManager.instance.CurrentLevel = null;
		}


		private void OnRoomConnected() {
			GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);
			StartGame();
		}


		private void InstantiatePlayerCar() {
			BaseCarStaticData baseCarData = GameManager.instance.Static.BaseCar;
			// The position is drawn first because the rotation is derived from it, facing the
			// world origin.
			Vector3 position = LevelCarSpawnsManager.GetRandomPosition();
			Quaternion rotation = LevelCarSpawnsManager.GetRotation(position);
			_userCar = GameManager.instance.GameServer.Instantiate(baseCarData, position, rotation);
			_userCar.GetComponent<MoveableCar>().LevelInputManager = LevelInputManager;
			_userCar.GetComponent<CarData>().UserName = GameManager.instance.Dynamic.God.Name;
			_userCar.GetComponent<CarData>().StaticIdent = GameManager.instance.Dynamic.God.CurrentCarIdent;
			_userCar.GetComponent<CarData>().IsGod = true;
			_userCar.GetComponent<BattleCar>().OnWeaponChanged.AddListener(OnUserWeponChanged);
			_userCar.GetComponent<BattleCar>().OnFire.AddListener(OnFireEvent);
			_userCar.GetComponent<Health>().OnDeath.AddListener(OnUserCarDeath);
			_userCar.GetComponent<BotCar>().Type = BotType.None;

			// The car, its optional smoke trail and its optional damage particles are each moved
			// to their own layer; missing children are skipped.
			GameObjectUtils.MoveToLayer(_userCar, 10);

			Transform smokeTrail = GameObjectUtils.FindDescendentTransform(_userCar.transform, "SmokeTrail");
			if (smokeTrail) {
				GameObjectUtils.MoveToLayer(smokeTrail.gameObject, 19);
			}

			Transform damageParticles = GameObjectUtils.FindDescendentTransform(_userCar.transform, "Particles");
			if (damageParticles) {
				GameObjectUtils.MoveToLayer(damageParticles.gameObject, 31);
			}

			LevelInputManager.HideRotateButtons();
			LevelInputManager.FireButton.onClick.AddListener(() => _userCar.GetComponent<BattleCar>().Fire());
			// Kill counting happens in onCarRemoved, once the removed car's Health shows it died.
			LevelCarsManager.CarRemovedEvent.AddListener(onCarRemoved);

			LevelCameraManager.addTarget(_userCar);

			// Called once by hand, so that the fire button's visibility matches the starting
			// weapon before any change event fires.
			OnUserWeponChanged(_userCar.GetComponent<BattleCar>().CurrentWeaponData);
		}


		/// <summary>
		/// Counts a kill for the player when a removed car had died and was last damaged by
		/// the player's car.
		/// </summary>
		private void onCarRemoved(GameObject car) {
			Health health = car.GetComponent<Health>();
			// The kill counts only if the removed car was dead and its last damage came from the
			// car flagged IsGod.
			if (!health.IsAlive && health.LastDamageBy) {
				CarData otherCarData = health.LastDamageBy.GetComponent<CarData>();
				if (otherCarData && otherCarData.IsGod) {
					GameManager.instance.Dynamic.God.Statistics.PlayersKilled++;
				}
			}
		}


		private void ClearPlayerCar() {
			_userCar.GetComponent<BattleCar>().OnWeaponChanged.RemoveListener(OnUserWeponChanged);
			_userCar.GetComponent<BattleCar>().OnFire.RemoveListener(OnFireEvent);
			_userCar.GetComponent<Health>().OnDeath.RemoveListener(OnUserCarDeath);
		}


		private void StartGame() {
			// Counted before the car is spawned; the matching GamesFinished is counted in
			// FinishGame.
			GameManager.instance.Dynamic.God.Statistics.GamesStarted++;
			InstantiatePlayerCar();
			GameManager.instance.Analytics.SendProgressionEvent(
				new Managers.Analytics.AnalyticsProgressionEvent(
					"game",
					new System.Collections.Hashtable() {
						{ Managers.Analytics.AnalyticsEventParamName.ProgressionType, GameAnalyticsSDK.GAProgressionStatus.Start }
					}
				)
			);
		}


		private void FinishGame() {
			// Unhooks the car's events first, so no further weapon, fire or death callbacks reach
			// this manager after the game ends.
			ClearPlayerCar();
			CarData carData = _userCar.GetComponent<CarData>();
			GameManager.instance.Dynamic.God.Statistics.GamesFinished++;
			GameManager.instance.Dynamic.God.SoftMoney += carData.Medals;
			// The score is cached so that GetUserCarScore still has a value after the car object
			// is gone.
			_userCarScore = carData.Medals;
			// Invoke looks up the method by its string name, so renaming ShowFinishGameWindow
			// would silently stop the finish window from opening.
			Invoke("ShowFinishGameWindow", 1.0f);
			GameManager.instance.Analytics.SendProgressionEvent(
				new Managers.Analytics.AnalyticsProgressionEvent(
					"game",
					new System.Collections.Hashtable() {
						{ Managers.Analytics.AnalyticsEventParamName.ProgressionType, GameAnalyticsSDK.GAProgressionStatus.Complete },
						{ Managers.Analytics.AnalyticsEventParamName.Score, _userCarScore }
					}
				)
			);
		}


		private void ShowFinishGameWindow() {
			GameManager.instance.Ui.OpenWindow(typeof(FinishGameWindow));
		}


		public int GetUserCarScore() {
			// Unity's null check also treats a destroyed car as null. Before the car dies the live
			// medal count is returned, and after it is gone the score cached in FinishGame is
			// used; that score is 0 if FinishGame never ran.
			if (_userCar != null) {
				return _userCar.GetComponent<CarData>().Medals;
			} else {
				return _userCarScore;
			}
		}


		private void OnFireEvent() {
			// Both handlers re-read CanFire from the car, so the button follows the current weapon
			// state.
			bool canFire = _userCar.GetComponent<BattleCar>().CanFire;
			SetFireButtonVisibility(canFire);
		}


		private void OnUserWeponChanged(Data.Static.WeaponStaticData weaponStaticData) {
			bool canFire = _userCar.GetComponent<BattleCar>().CanFire;
			SetFireButtonVisibility(canFire);
		}


		private void SetFireButtonVisibility(bool value) {
			LevelInputManager.FireButton.gameObject.SetActive(value);
		}


		private void OnUserCarDeath() {
			FinishGame();
		}


		private void Update() {
			// A second fire path beside the on-screen button; the null check covers the time
			// before spawning and after the car is destroyed.
			if (Input.GetButtonDown("Fire") && _userCar != null) {
				_userCar.GetComponent<BattleCar>().Fire();
			}
		}
	}
}
