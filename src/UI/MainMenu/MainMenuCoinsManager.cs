/*
 * Spawns reward coins one at a time and later flies them to the soft-money icon in the HUD, and
 * runs the main menu. MainMenuCoinsManager keeps coins in two lists: CreateCoins fills _coins,
 * FlyCoins moves each coin into _flyingCoins as its tween starts, and each tween's completion
 * destroys the oldest flying coin. MainMenuManager adds the chest and cars managers in Start and
 * wires the menu buttons. It hides the menu while any of those managers is open. It also keeps the
 * experience, level and money fields in step with the God user data by tweening from the last
 * shown value to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.UI.MainMenu;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.UI.Windows.Settings;
using ru.alvivex.multiplayer_cars.UI.Windows.Shop;
using ru.alvivex.multiplayer_cars.Utils;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using I2.Loc;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
    /// <summary>
    /// Callers report progress through the supplied callbacks. AddCoins must have run before
    /// ClearCoins, or there is nothing to fly.
    /// </summary>
    public class MainMenuCoinsManager:MonoBehaviour
    {
        bool _flyStarted = false;
        /// <summary>
        /// Coins that have been spawned and are waiting to fly, in spawn order until ClearCoins
        /// sorts them.
        /// </summary>
        List<GameObject> _coins = new List<GameObject>();
        /// <summary>
        /// Coins whose flight tween is running. Coins join at the end and leave from the front as
        /// their tweens finish.
        /// </summary>
        List<GameObject> _flyingCoins = new List<GameObject>();

        /// <summary>
        /// Spawning starts fast-paced at the end and slow at the start: the delay after each coin
        /// falls from near maxDelay to minDelay.
        /// </summary>
        public void AddCoins(int count, Action onStart, Action<int> onUpdate, Action onComplete)
        {
            float minDelay = 0.01f;
            float maxDelay = 0.4f;

            StartCoroutine(CreateCoins( count, minDelay, maxDelay, onStart, onUpdate, onComplete ));
        }


        public void ClearCoins(Action<float> onStart, Action onComplete)
        {
            // ClearCoins writes _flyStarted and no shown code reads it.
            _flyStarted = true;

            // Coins with the larger z come first, so they fly off first.
            _coins.Sort((a, b) =>
            {
                return b.transform.position.z.CompareTo(a.transform.position.z);
            });

            float delayBetweenCoins = 0.01f;
            float flightTime = 0.5f;
            StartCoroutine(FlyCoins(1, delayBetweenCoins, flightTime, onStart, onComplete));
        }

        /// <summary>
        /// Waits `delay` seconds, then launches one coin every `delayBetween` seconds, then waits
        /// one more flight time so the last coin lands before onComplete.
        /// </summary>
        IEnumerator FlyCoins(float delay, float delayBetween, float time, Action<float> onStart, Action onComplete)
        {
            yield return new WaitForSeconds( delay );

            // This is the time from onStart to onComplete, so callers can sync their own
            // animation. Example: 20 coins at 0.01 s apart with a 0.5 s flight give 20 * 0.01 +
            // 0.5 = 0.7 s. With no coins it is just the flight time.
            float totalTime = _coins.Count * delayBetween + time;
            onStart(totalTime);

            // Each FlyNextCoin removes one coin from _coins, so this loop ends after exactly as
            // many passes as there were coins.
            while (_coins.Count > 0)
            {
                FlyNextCoin( time );
                yield return new WaitForSeconds( delayBetween );
            }

            yield return new WaitForSeconds( time );
            onComplete();
            yield return null;

        }

        /// <summary>
        /// Takes the first coin in sort order, hands it to _flyingCoins and tweens it along a curve
        /// to a world point in front of the camera, under the soft-money icon.
        /// </summary>
        void FlyNextCoin(float time)
        {
            GameObject coin = _coins[ 0 ];
            Debug.Log(coin.transform.position.z);
            _coins.Remove(coin);
            _flyingCoins.Add(coin);

            // The icon's transform position is used as a screen position. At depth 3
            // ScreenToWorldPoint gives a point 3 units in front of the main camera at the icon's
            // place on screen.
            var iconTransform = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("SoftMoney.Icon");
            var iconScreenPos = iconTransform.transform.position;
            var targetPosition = Camera.main.ScreenToWorldPoint(
                new Vector3(iconScreenPos.x, iconScreenPos.y, 3f));

            // Making the body kinematic stops physics from fighting the path tween. Trigger
            // colliders stop the flying coin from pushing the coins still waiting.
            coin.GetComponent<Rigidbody>().isKinematic = true;
            foreach (var collider in coin.GetComponentsInChildren<Collider>())
            {
                collider.isTrigger = true;
            }

            // middlePosition is halfway between coin and target.
            Vector3 middlePosition = (targetPosition - coin.transform.position) * 0.5f +
                                     coin.transform.position;
            // middlePositionForward takes the target's x and z but keeps the coin's height. The
            // waypoint lies 60% of the way from the midpoint toward it, so the coin first swings
            // across horizontally and then rises to the icon.
            Vector3 middlePositionForward = new Vector3(targetPosition.x, coin.transform.position.y,
                targetPosition.z);
            Vector3[] path = new []
            {
                middlePosition + ((middlePositionForward - middlePosition) * 0.6f),
                targetPosition
            };

            // Every coin gets the same duration and they start in list order, so they finish in
            // that order. OnCoinFlyComplete relies on this when it always removes index 0.
            coin.transform.DOPath(path, time,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.InOutSine).SetOptions(false).SetLoops(0)
                .OnComplete(OnCoinFlyComplete);
            // The coin keeps full size for the first half of the flight and shrinks to 0.03 over
            // the second half.
            coin.transform.DOScale(new Vector3(0.03f, 0.03f, 0.03f), time / 2).SetDelay(time / 2);
        }

        /// <summary>
        /// Takes no argument and drops the front of _flyingCoins, which is the coin that started
        /// its flight first.
        /// </summary>
        void OnCoinFlyComplete()
        {
            GameObject coin = _flyingCoins[ 0 ];
            _flyingCoins.RemoveAt( 0 );
            Destroy( coin );
        }

        /// <summary>
        /// The loop counts i down from count-1 to 0, so onUpdate gets 1, 2, ... count, the number
        /// of coins spawned so far. With count 0 the loop body never runs, so there is no division
        /// by zero, and onStart and onComplete still fire.
        /// </summary>
        IEnumerator CreateCoins(int count, float minDelay, float maxDelay, Action onStart, Action<int> onUpdate, Action onComplete)
        {
            onStart();
            for (int i = count; i-- > 0;)
            {
                CreateCoin();
                onUpdate( count - i );

                // Progress falls from nearly 1 to 0 and is squared, so the waits shrink fast.
                // Example with count 4 and delays 0.01 to 0.4: i=3 gives 0.229 s, i=2 gives 0.1075
                // s, i=1 gives 0.034 s, i=0 gives 0.01 s.
                float progress = (float) i / count;
                float delay = Mathf.Lerp( minDelay, maxDelay, progress * progress );
                yield return new WaitForSeconds( delay );

            }
            onComplete();
            yield return null;
        }

        void CreateCoin()
        {
            // Coins are parented to RetentionChest.GoldContainer under this object. They use the
            // prefab of the soft resource from the static game params.
            GameObject coin = Instantiate( GameManager.instance.Static.GameParams.GetSoftResourceData().Prefab, GameObjectUtils.FindDescendentTransformByPath( gameObject.transform, "RetentionChest.GoldContainer" ) );
            coin.transform.rotation = UnityEngine.Random.rotation;
            // A random x offset within ±0.2 spreads the coins sideways. Their y and z stay at the
            // container's origin.
            coin.transform.localPosition = new Vector3( UnityEngine.Random.Range( -0.2f, 0.2f ), 0, 0 );
            _coins.Add(coin);
        }
    }

    /// <summary>
    /// Drives the main menu screen. It opens child managers and windows, and it animates the
    /// player's experience and currency counters.
    /// </summary>
    public class MainMenuManager : BaseMainMenuManager
    {
        private RetentionChestManager _retentionChestManager;
        private AllCarsChestManager _allCarsChestManager;
        private CarsManager _carsManager;
        /// <summary>
        /// Each *LastValue field holds the number shown now. -1 means nothing has been shown yet,
        /// so the first update sets the text at once instead of tweening.
        /// </summary>
        private int _experienceLastValue = -1;
        private bool _experienceUpdateEnabled = true;
        private TMPro.TextMeshProUGUI _experienceTextField;
        private TMPro.TextMeshProUGUI _levelTextField;
        private int _softMoneyLastValue = -1;
        private bool _softMoneyUpdateEnabled = true;
        private TMPro.TextMeshProUGUI _softMoneyTextField;
        private int _hardMoneyLastValue = -1;
        private bool _hardMoneyUpdateEnabled = true;
        private TMPro.TextMeshProUGUI _hardMoneyTextField;

        /// <summary>
        /// The managers are added here and are only available after Start. The counters need their
        /// text fields, which StartUpdate* looks up before its first update.
        /// </summary>
        private void Start()
        {
            _retentionChestManager = gameObject.AddComponent<RetentionChestManager>();
            _allCarsChestManager = gameObject.AddComponent<AllCarsChestManager>();
            _carsManager = gameObject.AddComponent<CarsManager>(); 

            var userData = GameManager.instance.Dynamic.God;

            GameObjectUtils.FindDescendentTransform( gameObject.transform,"PlayButton" ).GetComponent<Button>()
                .onClick.AddListener(() => { GameManager.instance.Scenes.StartRandomGame(); });

            GameObjectUtils.FindDescendentTransform( gameObject.transform, "PlayMenuButton" ).GetComponent<Button>()
                .onClick.AddListener( OnPlayMenuButtonClick );
            GameObjectUtils.FindDescendentTransform( gameObject.transform, "CarsButton" ).GetComponent<Button>()
                .onClick.AddListener( () =>
                {
                    _carsManager.Open();
                } );
            GameObjectUtils.FindDescendentTransform( gameObject.transform, "LeaderboardButton" ).GetComponent<Button>()
                .onClick.AddListener(OnLeaderboardButtonClick);
            GameObjectUtils.FindDescendentTransform( gameObject.transform, "AchievementButton" ).GetComponent<Button>()
                .onClick.AddListener(OnAchievementButtonClick);
            GameObjectUtils.FindDescendentTransform( gameObject.transform, "SettingsButton" ).GetComponent<Button>()
                .onClick.AddListener( () =>
                {
                    GameManager.instance.Ui.OpenWindow( typeof(SettingsWindow) );
                } );
            GameObjectUtils.FindDescendentTransform( gameObject.transform, "OnlineButton" ).GetComponent<Button>()
                .onClick.AddListener( () =>
                {
                    // The online state is read at click time, so the info text matches the
                    // connection when the button is pressed.
                    bool isOnline = GameManager.instance.Internet.InternetAvailable;
                    GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<BaseInfoWindow>()
                        .DescriptionText = LocalizationManager.GetTranslation( isOnline ? "Online_info" : "Offline_info" );
                } );

            // The listener keeps the online and offline icons current. The direct call sets them
            // once for the state at startup.
            GameManager.instance.Internet.InternetAvailableChanged.AddListener(UpdateOnlineButton);
            UpdateOnlineButton();

            // The field is filled before its change listener is attached, so the initial fill does
            // not write the name back.
            if (userData.Name != null)
            {
                GameObjectUtils.FindDescendentTransform( gameObject.transform,"UserNameInputField" ).GetComponent<TMPro.TMP_InputField>().text = userData.Name;
            }
            GameObjectUtils.FindDescendentTransform( gameObject.transform,"UserNameInputField" ).GetComponent<TMPro.TMP_InputField>()
                .onValueChanged.AddListener((string value) => { userData.Name = value; });

            // The argument only sets the tween time of this first update. Later data-change events
            // always use 1 second.
            StartUpdateExperience(1f);
            StartUpdateSoftMoney(1f);
            StartUpdateHardMoney(1f);

            InitCameras();
            // Opening any of the three managers hides the menu and the managers' own UI, and
            // closing it shows them again.
            _retentionChestManager.Opened.AddListener(HideMainMenu);
            _retentionChestManager.Closed.AddListener(ShowMainMenu);
            _allCarsChestManager.Opened.AddListener(HideMainMenu);
            _allCarsChestManager.Closed.AddListener(ShowMainMenu);
            _carsManager.Opened.AddListener(HideMainMenu);
            _carsManager.Closed.AddListener(ShowMainMenu);

            ShowMainMenu();
            // The chest check runs half a second after start.
            Invoke("CheckChests", 0.5f);
        }
        /// <summary>
        /// Only one chest opens, and the all-cars chest comes first. Both flags are cleared either
        /// way, so each request is served at most once.
        /// </summary>
        private void CheckChests()
        {
            if (GameManager.instance.Dynamic.Temp.ShowAllCarsChestOnMainMenu)
            {
                _allCarsChestManager.Open();
            }
            else if (GameManager.instance.Dynamic.Temp.ShowRetentionChestOnMainMenu)
            {
                _retentionChestManager.Open();
            }

            GameManager.instance.Dynamic.Temp.ShowAllCarsChestOnMainMenu = false;
            GameManager.instance.Dynamic.Temp.ShowRetentionChestOnMainMenu = false;

        }
        private void OnAchievementButtonClick()
        {
            GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<BaseInfoWindow>()
               .DescriptionText = LocalizationManager.GetTranslation("Achievement_maintence");
        }

        private void OnLeaderboardButtonClick()
        {
            GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<BaseInfoWindow>()
               .DescriptionText = LocalizationManager.GetTranslation("Leaderboard_maintence");
        }

        private void OnPlayMenuButtonClick()
        {
            GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<BaseInfoWindow>()
               .DescriptionText = LocalizationManager.GetTranslation("PlayWithFriends_maintence");
        }

        /// <summary>
        /// Exactly one of the two images is active at a time.
        /// </summary>
        private void UpdateOnlineButton()
        {
            bool isOnline = GameManager.instance.Internet.InternetAvailable;
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "OnlineButton.OnlineImage").gameObject
                .SetActive(isOnline);
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "OnlineButton.OfflineImage").gameObject
                .SetActive(!isOnline);
        }
        
        /// <summary>
        /// The first display takes the stored level. During a tween the level is worked out again
        /// from each in-between experience value, so it can step up mid-animation. Example: going
        /// from 90 to 130 across a level threshold at 100 shows the next level once the counter
        /// passes 100.
        /// </summary>
        private void UpdateExperience(float updateTime)
        {
            if (_experienceLastValue != GameManager.instance.Dynamic.God.Experience)
            {
                if (_experienceLastValue == -1)
                {
                    _experienceLastValue = GameManager.instance.Dynamic.God.Experience;
                    int level = GameManager.instance.Dynamic.God.Level;
                    _experienceTextField.text = _experienceLastValue + "/" + GameManager.instance.Static.GameParams.GetNextLevelExperience(level);
                    _levelTextField.text = "" + level;
                }
                else
                {
                    // The tween writes _experienceLastValue on every step. A data change during a
                    // tween therefore starts the next tween from the value shown at that moment.
                    DOTween.To((value) =>
                    {
                        _experienceLastValue = (int)value;
                        int level = GameManager.instance.Static.GameParams.GetLevelByExperience(_experienceLastValue);
                        _experienceTextField.text = _experienceLastValue + "/" + GameManager.instance.Static.GameParams.GetNextLevelExperience(level);
                        _levelTextField.text = "" + level;
                    }, _experienceLastValue, GameManager.instance.Dynamic.God.Experience, updateTime);
                }
            }
        }

        private void BaseUpdateExperience()
        {
            UpdateExperience(1f);
        }

        /// <summary>
        /// Removes only the data-change listener. The text keeps its last value, and the Experience
        /// button listener stays.
        /// </summary>
        public void StopUpdateExperience()
        {
            GameManager.instance.Dynamic.God.UserDataChangedEvent.RemoveListener(BaseUpdateExperience);
        }

        /// <summary>
        /// Hides the Experience group, wires its button and caches the text fields, then shows the
        /// current value. Each call adds one more button listener and one more data-change
        /// listener.
        /// </summary>
        public void StartUpdateExperience(float updateTime = 1f)
        {
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Experience").gameObject.SetActive(false);
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Experience.Button").GetComponent<Button>().onClick.AddListener(OpenExperienceWindow);
            _experienceTextField = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Experience.CountField").GetComponent<TextMeshProUGUI>();
            _levelTextField = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Experience.LevelField").GetComponent<TextMeshProUGUI>();
            GameManager.instance.Dynamic.God.UserDataChangedEvent.AddListener(BaseUpdateExperience);
            UpdateExperience(updateTime);
        }

        private void OpenExperienceWindow()
        {
            GameManager.instance.Ui.OpenWindow(typeof(ExperienceWindow));
        }

        /// <summary>
        /// Works like UpdateExperience for the soft-money count, with no level field.
        /// </summary>
        private void UpdateSoftMoney(float updateTime)
        {
            if (_softMoneyLastValue != GameManager.instance.Dynamic.God.SoftMoney)
            {
                if (_softMoneyLastValue == -1)
                {
                    _softMoneyLastValue = GameManager.instance.Dynamic.God.SoftMoney;
                    _softMoneyTextField.text = "" + _softMoneyLastValue;
                }
                else
                {
                    DOTween.To((value) =>
                    {
                        _softMoneyLastValue = (int)value;
                        _softMoneyTextField.text = "" + _softMoneyLastValue;
                    }, _softMoneyLastValue, GameManager.instance.Dynamic.God.SoftMoney, updateTime);
                }
            }
        }

        private void BaseUpdateSoftMoney()
        {
            UpdateSoftMoney(1f);
        }

        public void StopUpdateSoftMoney()
        {
            GameManager.instance.Dynamic.God.UserDataChangedEvent.RemoveListener(BaseUpdateSoftMoney);
        }

        /// <summary>
        /// Removing the button listener before adding it keeps a single open-shop handler however
        /// often this is called. The data-change listener is added again on each call.
        /// </summary>
        public void StartUpdateSoftMoney(float updateTime = 1f)
        {
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "SoftMoney.Button").GetComponent<Button>().onClick.RemoveListener(OpenSoftMoneyShopWindow);
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "SoftMoney.Button").GetComponent<Button>().onClick.AddListener(OpenSoftMoneyShopWindow);
            _softMoneyTextField = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "SoftMoney.CountField").GetComponent<TextMeshProUGUI>();
            GameManager.instance.Dynamic.God.UserDataChangedEvent.AddListener(BaseUpdateSoftMoney);
            UpdateSoftMoney(updateTime);
        }

        private void OpenSoftMoneyShopWindow()
        {
            GameManager.instance.Ui.OpenWindow(typeof(SoftMoneyShopWindow));
        }

        /// <summary>
        /// Works like UpdateSoftMoney for the hard-money count.
        /// </summary>
        private void UpdateHardMoney(float updateTime)
        {
            if (_hardMoneyLastValue != GameManager.instance.Dynamic.God.HardMoney)
            {
                if (_hardMoneyLastValue == -1)
                {
                    _hardMoneyLastValue = GameManager.instance.Dynamic.God.HardMoney;
                    _hardMoneyTextField.text = "" + _hardMoneyLastValue;
                }
                else
                {
                    DOTween.To((value) =>
                    {
                        _hardMoneyLastValue = (int)value;
                        _hardMoneyTextField.text = "" + _hardMoneyLastValue;
                    }, _hardMoneyLastValue, GameManager.instance.Dynamic.God.HardMoney, updateTime);
                }
            }
        }

        private void BaseUpdateHardMoney()
        {
            UpdateHardMoney(1f);
        }

        public void StopUpdateHardMoney()
        {
            GameManager.instance.Dynamic.God.UserDataChangedEvent.RemoveListener(BaseUpdateHardMoney);
        }

        /// <summary>
        /// Unlike the soft-money version, the button listener is added without removing it first.
        /// </summary>
        public void StartUpdateHardMoney(float updateTime = 1f)
        {
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "HardMoney.Button").GetComponent<Button>().onClick.AddListener(OpenHardMoneyShopWindow);
            _hardMoneyTextField = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "HardMoney.CountField").GetComponent<TextMeshProUGUI>();
            GameManager.instance.Dynamic.God.UserDataChangedEvent.AddListener(BaseUpdateHardMoney);
            UpdateHardMoney(updateTime);
        }

        private void OpenHardMoneyShopWindow()
        {
            GameManager.instance.Ui.OpenWindow(typeof(HardMoneyShopWindow));
        }

        /// <summary>
        /// Cinemachine gives control to the live virtual camera with the highest priority. Setting
        /// 10 here lets the main menu camera win unless another has a higher value.
        /// </summary>
        private void InitCameras()
        {
            var cinemachineVirtualCamera = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform,"Cameras.MainVirtualCamera").GetComponent<Cinemachine.CinemachineVirtualCamera>();
            cinemachineVirtualCamera.Priority = 10;
        }

        /// <summary>
        /// Shows the MainMenu group through the base class, along with the entry UI of the three
        /// managers. HideMainMenu below reverses every step.
        /// </summary>
        private void ShowMainMenu()
        {
            ShowSomeMenu("MainMenu", true);
            _retentionChestManager.Show();
            _allCarsChestManager.Show();
            _carsManager.Show();
        }
        private void HideMainMenu()
        {
            ShowSomeMenu("MainMenu", false);
            _retentionChestManager.Hide();
            _allCarsChestManager.Hide();
            _carsManager.Hide();
        }
    }
}
