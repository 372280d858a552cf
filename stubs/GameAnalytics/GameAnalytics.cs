// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): logs each event.
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// Unlike the real SDK, this reads no settings and starts no session, and no event is ever
        /// queued or sent.
        /// </summary>
        public static void Initialize()
        {
            UnityEngine.Debug.Log("GameAnalytics: Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            UnityEngine.Debug.Log("GameAnalytics: NewDesignEvent " + eventName);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            UnityEngine.Debug.Log("GameAnalytics: NewProgressionEvent " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            UnityEngine.Debug.Log("GameAnalytics: NewProgressionEvent " + progressionStatus + " " + progression01 + " score=" + score);
        }
    }
}
