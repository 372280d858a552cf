// Stand-in for Unity Ads, classic API (UnityEngine.Advertisements): an ad is ready once initialized; a shown ad finishes on the next frame.

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        /// <summary>
        /// Unity Ads also has Skipped, numbered 1, between these two. Show never produces it here.
        /// </summary>
        Finished = 2
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static Advertisement()
        {
            Host.Resetting += () =>
            {
                _initialized = false;
            };
        }

        private static bool _initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("UnityAds: Initialize gameId=" + gameId + " testMode=" + testMode);
            _initialized = true;
        }

        /// <summary>
        /// The placement is ignored, so every placement is ready once Initialize has run. In Unity
        /// Ads each placement reports its own readiness.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("UnityAds: Show " + placementId);
            Host.NextFrame(() =>
            {
                Debug.Log("UnityAds: " + placementId + " " + result);
                if (showOptions != null && showOptions.resultCallback != null)
                {
                    showOptions.resultCallback(result);
                }
            });
        }
    }
}
