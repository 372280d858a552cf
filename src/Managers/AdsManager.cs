using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

namespace ru.alvivex.core.Managers
{
    /// <summary>
    /// Shows rewarded videos and interstitials through Unity Ads. VideoShown fires only when a
    /// rewarded video was watched to the end; InterstitialShown fires whatever the outcome, so a
    /// caller waiting on it always goes on.
    /// </summary>
    public class AdsManager : MonoBehaviour, IBaseManager
    {
        // The store's game id is not part of the scripts; this one stands in for it.
        private const string GameId = "1000000";
        private const bool TestMode = false;
        private const string VideoPlacementId = "rewardedVideo";
        private const string InterstitialPlacementId = "video";

        public UnityEvent VideoShown = new UnityEvent();
        public UnityEvent InterstitialShown = new UnityEvent();

        private void Awake()
        {
            Advertisement.Initialize(GameId, TestMode);
        }

        public bool CanShowVideo()
        {
            return Advertisement.IsReady(VideoPlacementId);
        }

        public void ShowVideo()
        {
            Advertisement.Show(VideoPlacementId, new ShowOptions { resultCallback = OnVideoResult });
        }

        public bool CanShowInterstitial()
        {
            return Advertisement.IsReady(InterstitialPlacementId);
        }

        public void ShowInterstitial()
        {
            Advertisement.Show(InterstitialPlacementId, new ShowOptions { resultCallback = OnInterstitialResult });
        }

        private void OnVideoResult(ShowResult result)
        {
            // Skipped or failed videos give no reward.
            if (result == ShowResult.Finished)
            {
                VideoShown.Invoke();
            }
        }

        private void OnInterstitialResult(ShowResult result)
        {
            InterstitialShown.Invoke();
        }
    }
}
