/*
 * Backend for GameAnalytics. Init initializes the SDK, plain events go out as design events by
 * Name, and progression events map their parameters to a progression call. The registration,
 * tutorial and pause methods do nothing.
 */
using GameAnalyticsSDK;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class GameAnalyticsManager : MonoBehaviour, IBaseAnalyticsManager
    {
        public void Init()
        {
            GameAnalytics.Initialize();
        }

        public void SendEvent(AnalyticsEvent analyticsEvent)
        {
            GameAnalytics.NewDesignEvent(analyticsEvent.Name);
        }

        public void SendProgressionEvent(AnalyticsProgressionEvent analyticsEvent)
        {
            // Params must be non-null and hold a progression type that can be cast to
            // GAProgressionStatus. The score is sent only when present, and it must be a boxed
            // int, since the unboxing cast fails for other numeric types.
            if (analyticsEvent.Params.ContainsKey(AnalyticsEventParamName.Score))
            {
                GameAnalytics.NewProgressionEvent((GAProgressionStatus) analyticsEvent.Params[AnalyticsEventParamName.ProgressionType],
                    analyticsEvent.Name,
                    (int) analyticsEvent.Params[AnalyticsEventParamName.Score]);
            }
            else
            {
                GameAnalytics.NewProgressionEvent((GAProgressionStatus) analyticsEvent.Params[AnalyticsEventParamName.ProgressionType],
                    analyticsEvent.Name);
            }
        }

        /// <summary>
        /// Sends the event as a design event, just as SendEvent does.
        /// </summary>
        public void SendProgression(AnalyticsEvent analyticsEvent)
        {
            GameAnalytics.NewDesignEvent(analyticsEvent.Name);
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
