/*
 * Implements every backend method as a no-op.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class BaseAnalyticsManager : MonoBehaviour, IBaseAnalyticsManager
    {
        public void Init()
        {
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
