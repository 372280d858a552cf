/*
 * Backend for the Facebook SDK. Init activates the app, initializing the SDK first when needed.
 * Send methods defer their logging through a coroutine until the SDK reports it is initialized.
 * Plain events log only their Name and drop Params, and progression events are ignored.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class FacebookAnalyticsManager : MonoBehaviour, IBaseAnalyticsManager
    {
        private IBaseAnalyticsManager
            _baseAnalyticsManagerImplementation;

        public void Init()
        {
            if (FB.IsInitialized) {
                FB.ActivateApp();
            } else {
                // FB.Init is asynchronous, so ActivateApp runs in its completion callback.
                FB.Init( () => {
                    FB.ActivateApp();
                });
            }
        }

        public void SendEvent(AnalyticsEvent analyticsEvent)
        {
            WaitInit(() => FB.LogAppEvent(analyticsEvent.Name));
        }

        public void SendProgressionEvent(AnalyticsProgressionEvent analyticsEvent)
        {
        }

        public void SendRegistrationCompleted()
        {
            WaitInit(() => 
                FB.LogAppEvent(AppEventName.CompletedRegistration));
        }

        public void SendTutorialCompleted()
        {
            WaitInit(() => 
                FB.LogAppEvent(AppEventName.CompletedTutorial));
        }

        /// <summary>
        /// Acts only on resume: it activates the app again, initializing the SDK first if it still
        /// isn't ready.
        /// </summary>
        public void PauseChanged(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    FB.Init(() => { FB.ActivateApp(); });
                }
            }
        }

        /// <summary>
        /// The coroutine needs this component enabled on an active object. If initialization never
        /// finishes, the callback never runs.
        /// </summary>
        private void WaitInit(System.Action callback)
        {
            StartCoroutine(WaitInitInternal(callback));
        }

        IEnumerator WaitInitInternal(System.Action callback)
        {
            // Checks again once per frame, at the end of the frame.
            while (!FB.IsInitialized)
            {
                yield return new WaitForEndOfFrame();
            }
            callback();
            yield return null;
        }
    }
}
