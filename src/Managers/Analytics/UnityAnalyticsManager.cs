/*
 * Backend for Unity Analytics that sends plain events as custom events by name only, without
 * parameters; every other method does nothing.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class UnityAnalyticsManager : MonoBehaviour, IBaseAnalyticsManager
    {
        public void Init()
        {
        }

        public void SendEvent(AnalyticsEvent analyticsEvent)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(analyticsEvent.Name);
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
