/*
 * Builds the game's central singleton. A coroutine adds each manager as a component on this
 * object, loads the static data asset, creates the dynamic data container, then starts DOTween and
 * stamps the login time. Other code reaches the managers and data through the GameManager.instance
 * fields filled here.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ru.alvivex.core.Managers;
using ru.alvivex.multiplayer_cars.Data.Dynamic;
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Managers.Level;
using ru.alvivex.multiplayer_cars.Managers.Shop;
using ru.alvivex.multiplayer_cars.Sound;
using ru.alvivex.multiplayer_cars.UI;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.Attributes;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ru.alvivex.multiplayer_cars.Managers
{
    [ScriptOrder(-100)]
    public class GameManager : SingletonBehaviour<GameManager>
    {
        public AnalyticsManager Analytics;
        public ScenesManager Scenes;
        public UiManager Ui;
        public SoundManager Sound;

        public StaticDataContainer Static;
        public DynamicDataContainer Dynamic;

        public GameServerManager GameServer;
        public ServerManager Server;

        public LevelManager CurrentLevel;

        public AdsManager AdsManager;
        public ChestsManager ChestsManager;
        public ShopManager ShopManager;
        public GifManager GifManager;
        public PerformanceManager Performance;
        public TutorialManager Tutorial;
        public SlowMotionManager SlowMotion;
        public InternetManager Internet;

        /// <summary>
        /// Analytics, Scenes, Ui and Sound are added before Static and Dynamic are assigned, so
        /// anything they run on being added sees both as null.
        /// </summary>
        protected override IEnumerator Instantiate()
        {
            gameObject.AddComponent<CoroutineManager>();

            Analytics = AddManager<AnalyticsManager>();
            Scenes = AddManager<ScenesManager>();
            Ui = AddManager<UiManager>();
            Sound = AddManager<SoundManager>();

            // Loaded from a Resources asset named StaticData; a missing asset leaves Static null.
            Static = Resources.Load<StaticDataContainer>("StaticData");

            Dynamic = new DynamicDataContainer();

			GameServer = AddManager<GameServerManager>();
            Server = AddManager<ServerManager>();
            AdsManager = AddManager<AdsManager>();
            ChestsManager = AddManager<ChestsManager>();
            ShopManager = AddManager<ShopManager>();
            Performance = AddManager<PerformanceManager>();
            Tutorial = AddManager<TutorialManager>();
            SlowMotion = AddManager<SlowMotionManager>();
            Internet = AddManager<InternetManager>();

            DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: LogBehaviour.ErrorsOnly);

            // Dynamic must already exist at this point, because the login time is written into it.
            Dynamic.God.Statistics.LastLoginTime = TimeUtils.EpochNow;

            // A GifManager already assigned, for example in the Inspector, is kept; one is added
            // only when the field is empty.
            if (!GifManager) {
                GifManager = AddManager<GifManager>();
            }

            yield return null;
        }

        /// <summary>
        /// Adds the component to this object and marks it to survive scene loads, so every manager
        /// lives as long as the GameManager object.
        /// </summary>
        public T AddManager<T>() where T : MonoBehaviour, IBaseManager
        {
            T result = gameObject.AddComponent<T>();
            DontDestroyOnLoad(result);
            return result;
        }
    }
}
