/*
 * The end-of-race window. It shows the player's score in medals and offers two optional score
 * boosts, one for watching an ad and one for sharing the replay. It also loops the recorded replay
 * as a GIF and chooses which navigation buttons to show. Init fills every panel once and ends with
 * UpdateMainMenuPanel, which shows either the all-cars chest button, the retention chest button,
 * or the main-menu and play-more pair. Each boost click first subscribes a one-shot handler to the
 * level's ScoreIncreasedEvent and then requests the boost. That handler removes itself and swaps
 * the offer panel for its result panel, while Destroy removes both handlers in case a boost never
 * reported back.
 */
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class FinishGameWindow : BaseWindow
    {
        /// <summary>
        /// Name prefix for the ad boost, used to build the IncreaseScorePanel, IncreaseScoreButton
        /// and IncreaseScoreResultPanel names.
        /// </summary>
        private const string IncreaseScore = "IncreaseScore";
        /// <summary>
        /// Name prefix for the share boost, used to build the ShareReplayPanel, ShareReplayButton
        /// and ShareReplayResultPanel names.
        /// </summary>
        private const string ShareReplay = "ShareReplay";

        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/FinishGameWindow");
        }

        protected override void Init()
        {
            // The score is written directly in front of the medal resource name with no separator,
            // so a score of 12 yields "12" followed immediately by that name.
            var result = $"{GameManager.instance.CurrentLevel.GetUserCarScore()}{GameManager.instance.Static.GameParams.GetMedalResourceData().Name}";
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "GameScoreText").GetComponent<TMPro.TextMeshProUGUI>().text = result;

            // Each boost panel is shown only while the level's score manager still allows that
            // boost, and its reward text comes from the matching reward chest.
            InitScorePanel(IncreaseScore, GameManager.instance.Static.GameParams.GetAdsRewardChestData(), OnIncreaseScoreButtonClick, 
                GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.CanIncreaseScoreByAds());
            InitScorePanel(ShareReplay, GameManager.instance.Static.GameParams.GetShareRewardChestData(), OnShareReplayButtonClick, 
                GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.CanIncreaseScoreByShare());

            var replayImage = GameObjectUtils.FindDescendentTransform(gameObject.transform, "ReplayImage").GetComponent<GifImage>();
            replayImage.Frames = GameManager.instance.GifManager.LastGifFrames;
            // The replay plays the frames GifManager kept from the last race, at a fixed 15 frames
            // per second.
            replayImage.FramesPerSecond = 15;

            GameObjectUtils.FindDescendentTransform(gameObject.transform, "MainMenuButton").GetComponent<Button>().onClick.AddListener(OnMainMenuButtonClick);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "PlayMoreButton").GetComponent<Button>().onClick.AddListener(OnPlayMoreButtonClick);

            GameObjectUtils.FindDescendentTransform(gameObject.transform, "AllCarsChestButton").GetComponent<Button>().onClick.AddListener(OnAllCarsChestButtonClick);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "RetentionChestButton").GetComponent<Button>().onClick.AddListener(OnRetentionChestButtonClick);

            // This runs last so the visible navigation buttons match the user's current chest
            // eligibility.
            UpdateMainMenuPanel();
        }

        protected override void Destroy()
        {
            // Both handlers are removed in case a boost was requested but its ScoreIncreasedEvent
            // never fired while the window was open; removing a UnityEvent listener that was never
            // added has no effect.
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.ScoreIncreasedEvent.RemoveListener(OnScoreIncreasedByShare);
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.ScoreIncreasedEvent.RemoveListener(OnScoreIncreasedByAds);
        }

        /// <summary>
        /// Sets up one offer/result panel pair from a name prefix. The click listener and the
        /// "+reward" text with a localized "Free" line are attached only when the offer is active.
        /// The result panel is always hidden here, but its "+reward" text is filled now, so
        /// UpdateScorePanel later only toggles visibility.
        /// </summary>
        private void InitScorePanel(string type, ChestStaticData reward, UnityEngine.Events.UnityAction onClick, bool active)
        {
            var panel = GameObjectUtils.FindDescendentTransform(gameObject.transform, $"{type}Panel").gameObject;
            panel.SetActive(active);
            if(active)
            {
                GameObjectUtils.FindDescendentTransform(panel.transform, $"{type}Button").gameObject.GetComponent<Button>().onClick.AddListener(onClick);
                GameObjectUtils.FindDescendentTransform(panel.transform, "ScoreText").GetComponent<TMPro.TextMeshProUGUI>().text = $"+{reward.GetFirstItemDescription()}<br>{I2.Loc.LocalizationManager.GetTranslation("Free")}";
            }
            var resultPanel = GameObjectUtils.FindDescendentTransform(gameObject.transform, $"{type}ResultPanel").gameObject;
            resultPanel.SetActive(false);
            GameObjectUtils.FindDescendentTransform(resultPanel.transform, "ScoreText").GetComponent<TMPro.TextMeshProUGUI>().text = $"+{reward.GetFirstItemDescription()}";
        }

        /// <summary>
        /// Shows either the offer panel or its result panel, never both, and then re-runs
        /// UpdateMainMenuPanel.
        /// </summary>
        private void UpdateScorePanel(string type, bool active)
        {
            GameObjectUtils.FindDescendentTransform(gameObject.transform, $"{type}Panel").gameObject.SetActive(active);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, $"{type}ResultPanel").gameObject.SetActive(!active);

            UpdateMainMenuPanel();
        }

        /// <summary>
        /// NeedToOpenChest gives the remaining requirements for the all-cars chest. Only the first
        /// entry's Amount is shown, and 0 is shown when the list is empty; for example, an entry
        /// with Amount 30 is displayed as "30" followed by the medal name.
        /// </summary>
        private void UpdateNextScorePanel()
        {
            UserData userData = GameManager.instance.Dynamic.God;
            ChestStaticData chest = GameManager.instance.Static.GameParams.GetAllCarsChestData();
            var needed = GameManager.instance.ChestsManager.NeedToOpenChest(chest, userData);

            string result = $"{(needed.Count > 0 ? needed[0].Amount : 0)}{GameManager.instance.Static.GameParams.GetMedalResourceData().Name}";
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "NextCarScoreText").GetComponent<TMPro.TextMeshProUGUI>().text = result;
        }

        /// <summary>
        /// Hides all four navigation buttons and shows the next-car panel. It then enables one
        /// branch in priority order: the all-cars chest first, then the retention chest, and
        /// otherwise main menu plus play more. The next-car panel is hidden only in the all-cars
        /// case.
        /// </summary>
        private void UpdateMainMenuPanel()
        {
            UserData userData = GameManager.instance.Dynamic.God;
            ChestStaticData allCarsChest = GameManager.instance.Static.GameParams.GetAllCarsChestData();
            ChestStaticData retentionChest = GameManager.instance.Static.GameParams.GetRetentionChestData();

            // A user who already owns as many cars as CarsStatic holds never gets the all-cars
            // button, even if the chest could be opened.
            bool canOpenAllCarsShopChest = GameManager.instance.ChestsManager.CanOpenChest(allCarsChest, userData) &&
                userData.GetCarsCount() < GameManager.instance.Static.CarsStatic.Length;
            bool canOpenRetentionChest = GameManager.instance.ChestsManager.CanOpenChest(retentionChest, userData);

            GameObjectUtils.FindDescendentTransform(gameObject.transform, "AllCarsChestButton").gameObject.SetActive(false);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "RetentionChestButton").gameObject.SetActive(false);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "MainMenuButton").gameObject.SetActive(false);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "PlayMoreButton").gameObject.SetActive(false);
            GameObjectUtils.FindDescendentTransform(gameObject.transform, "NextCarScorePanel").gameObject.SetActive(true);

            if (canOpenAllCarsShopChest)
            {
                GameObjectUtils.FindDescendentTransform(gameObject.transform, "AllCarsChestButton").gameObject.SetActive(true);
                GameObjectUtils.FindDescendentTransform(gameObject.transform, "NextCarScorePanel").gameObject.SetActive(false);
            }
            else if (canOpenRetentionChest)
            {
                GameObjectUtils.FindDescendentTransform(gameObject.transform, "RetentionChestButton").gameObject.SetActive(true);
            }
            else
            {
                GameObjectUtils.FindDescendentTransform(gameObject.transform, "MainMenuButton").gameObject.SetActive(true);
                GameObjectUtils.FindDescendentTransform(gameObject.transform, "PlayMoreButton").gameObject.SetActive(true);
            }
            // The next-car text is refreshed in every branch, even when its panel is hidden.
            UpdateNextScorePanel();
        }

        private void OnShareReplayButtonClick()
        {
            // The handler is registered before the request, so it is in place even if the event
            // fires during IncreaseScoreByShare.
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.ScoreIncreasedEvent.AddListener(OnScoreIncreasedByShare);
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.IncreaseScoreByShare();
        }

        private void UpdateIncreaseScorePanel()
        {
            UpdateScorePanel(IncreaseScore, GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.CanIncreaseScoreByAds());
        }

        private void UpdateShareReplayPanel()
        {
            UpdateScorePanel(ShareReplay, GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.CanIncreaseScoreByShare());
        }

        private void OnMainMenuButtonClick()
        {
            ClickSound();

            // If an interstitial is available, leaving waits for the ad's InterstitialShown event;
            // otherwise the game exits at once.
            if(GameManager.instance.AdsManager.CanShowInterstitial())
            {
                GameManager.instance.AdsManager.InterstitialShown.AddListener(CloseAndExitGame);
                GameManager.instance.AdsManager.ShowInterstitial();
            } else
            {
                ExitGame();
            }
        }

        /// <summary>
        /// A one-shot handler that unsubscribes first so a later interstitial cannot trigger
        /// another exit. Invoke finds ExitGame by its string name, so renaming that method would
        /// stop this call without any compile error.
        /// </summary>
        private void CloseAndExitGame()
        {
            GameManager.instance.AdsManager.InterstitialShown.RemoveListener(CloseAndExitGame);
            Invoke("ExitGame", 0.01f);
        }

        /// <summary>
        /// Leaves the level through the scene manager, then closes this window.
        /// </summary>
        private void ExitGame()
        {
            GameManager.instance.Scenes.ExitGame();
            Close();
        }

        private void OnPlayMoreButtonClick()
        {
            ClickSound();

            // Same ad gating as the main-menu button, but it leads to a restart.
            if(GameManager.instance.AdsManager.CanShowInterstitial())
            {
                GameManager.instance.AdsManager.InterstitialShown.AddListener(CloseAndRestartGame);
                GameManager.instance.AdsManager.ShowInterstitial();
            } else
            {
                RestartGame();
            }
        }

        /// <summary>
        /// A one-shot handler like CloseAndExitGame; the "RestartGame" string must keep matching
        /// the method name.
        /// </summary>
        private void CloseAndRestartGame()
        {
            GameManager.instance.AdsManager.InterstitialShown.RemoveListener(CloseAndRestartGame);
            Invoke("RestartGame", 0.01f);
        }

        private void RestartGame()
        {
            GameManager.instance.Scenes.RestartGame(null);
            Close();
        }

        /// <summary>
        /// Sets a temporary-data flag for the main menu to show the all-cars chest, then leaves the
        /// level and closes the window.
        /// </summary>
        private void OnAllCarsChestButtonClick()
        {
            ClickSound();
            GameManager.instance.Dynamic.Temp.ShowAllCarsChestOnMainMenu = true;
            GameManager.instance.Scenes.ExitGame();
            Close();
        }

        /// <summary>
        /// Same as the all-cars button, but the flag asks the main menu to show the retention
        /// chest.
        /// </summary>
        private void OnRetentionChestButtonClick()
        {
            ClickSound();
            GameManager.instance.Dynamic.Temp.ShowRetentionChestOnMainMenu = true;
            GameManager.instance.Scenes.ExitGame();
            Close();
        }

        private void OnIncreaseScoreButtonClick()
        {
            ClickSound();
            // Uses the same subscribe-then-request order as the share boost.
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.ScoreIncreasedEvent.AddListener(OnScoreIncreasedByAds);
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.IncreaseScoreByAds();
        }

        /// <summary>
        /// Removes itself so the panel update runs once per reported boost. Because the panel is
        /// toggled from CanIncreaseScoreByAds, the offer stays visible if another ad boost is still
        /// allowed.
        /// </summary>
        private void OnScoreIncreasedByAds()
        {
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.ScoreIncreasedEvent.RemoveListener(OnScoreIncreasedByAds);
            UpdateIncreaseScorePanel();
        }

        private void OnScoreIncreasedByShare()
        {
            GameManager.instance.CurrentLevel.LevelIncreaseScoreManager.ScoreIncreasedEvent.RemoveListener(OnScoreIncreasedByShare);
            UpdateShareReplayPanel();
        }
    }
}
