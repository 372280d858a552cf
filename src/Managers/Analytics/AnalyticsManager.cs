/*
 * Fans analytics calls out to several backend components. Awake adds each backend to this
 * GameObject, keeps them in a list and initializes them in that order. Every public send method
 * and every pause change is then forwarded to all of them. Calls must come after Awake, because
 * the list is created there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class AnalyticsManager : MonoBehaviour, IBaseManager
    {
        private List<IBaseAnalyticsManager> _managers;

        private void Awake()
        {
            _managers = new List<IBaseAnalyticsManager>();
            // AddComponent attaches each backend to this same GameObject, so the backends share
            // its lifetime and can run coroutines.
            _managers.Add(gameObject.AddComponent<GameAnalyticsManager>());
            _managers.Add(gameObject.AddComponent<UnityAnalyticsManager>());
            _managers.Add(gameObject.AddComponent<FacebookAnalyticsManager>());
            _managers.Add(gameObject.AddComponent<AppsflyerAnalyticsManager>());

            // Init runs in list order, only after all four backends are attached.
            foreach (IBaseAnalyticsManager manager in _managers)
            {
                manager.Init();
            }
        }

        /// <summary>
        /// Unity calls this on both pause and resume, and each backend decides what to do with the
        /// flag.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            foreach (IBaseAnalyticsManager manager in _managers)
            {
                manager.PauseChanged(pauseStatus);
            }
        }

        public void SendEvent(AnalyticsEvent analyticsEvent)
        {
            foreach (IBaseAnalyticsManager manager in _managers)
            {
                manager.SendEvent(analyticsEvent);
            }
        }

        /// <summary>
        /// Backends that read Params expect it to be non-null for progression events.
        /// </summary>
        public void SendProgressionEvent(AnalyticsProgressionEvent analyticsProgressionEvent)
        {
            foreach (IBaseAnalyticsManager manager in _managers)
            {
                manager.SendProgressionEvent(analyticsProgressionEvent);
            }
        }

        public void SendRegistrationCompleted()
        {
            foreach (IBaseAnalyticsManager manager in _managers)
            {
                manager.SendRegistrationCompleted();
            }
        }

        public void SendTutorialCompleted()
        {
            foreach (IBaseAnalyticsManager manager in _managers)
            {
                manager.SendTutorialCompleted();
            }
        }
    }
}
