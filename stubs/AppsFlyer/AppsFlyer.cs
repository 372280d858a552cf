// Stand-in for the AppsFlyer Unity SDK (global AppsFlyer): logs each call.
public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        UnityEngine.Debug.Log("AppsFlyer: setAppsFlyerKey " + key);
    }

    public static void setAppID(string appleAppId)
    {
        UnityEngine.Debug.Log("AppsFlyer: setAppID " + appleAppId);
    }

    public static void init(string devKey, string callbackObject)
    {
        UnityEngine.Debug.Log("AppsFlyer: init " + devKey + " callbacks=" + callbackObject);
    }
}
