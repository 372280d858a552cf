/*
 * Backend whose Init only configures and starts the AppsFlyer SDK; all of its send and pause
 * methods do nothing.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class AppsflyerAnalyticsManager : MonoBehaviour, IBaseAnalyticsManager
    {
        public void Init()
        {
            // The key and app id are set before init starts the SDK.
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID ("YOUR_APP_ID");
            AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY","AppsFlyerTrackerCallbacks");
        }

        public void SendEvent(AnalyticsEvent analyticsEvent)
        {
        }

        public void SendProgressionEvent(AnalyticsProgressionEvent analyticsEvent)
        {
        }

        public void SendRegistrationCompleted()
        {
        }

        public void SendTutorialCompleted()
        {
        }

        public void PauseChanged(bool pauseStatus)
        {
        }
    }
}
