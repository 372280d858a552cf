/*
 * Contract for an analytics backend that is initialised, then sends general, progression,
 * registration and tutorial events and hears about pause changes.
 */
namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public interface IBaseAnalyticsManager
    {
        void Init();
        void SendEvent(AnalyticsEvent analyticsEvent);
		void SendProgressionEvent(AnalyticsProgressionEvent analyticsEvent);
        void SendRegistrationCompleted();
        void SendTutorialCompleted();
        void PauseChanged(bool pauseStatus);
    }
}
