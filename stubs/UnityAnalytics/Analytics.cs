// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): logs each custom event.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("UnityAnalytics: CustomEvent " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
