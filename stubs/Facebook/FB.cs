// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB, AppEventName): Init succeeds at once, events are logged.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class AppEventName
    {
        public const string CompletedRegistration = "fb_mobile_complete_registration";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }

    public static class FB
    {
        static FB()
        {
            UnityEngine.Host.Resetting += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            UnityEngine.Debug.Log("Facebook: Init");
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Unlike the real SDK, which reports an app activation to Facebook's servers, this stub
        /// only writes a log line.
        /// </summary>
        public static void ActivateApp()
        {
            UnityEngine.Debug.Log("Facebook: ActivateApp");
        }

        public static void LogAppEvent(string logEvent)
        {
            UnityEngine.Debug.Log("Facebook: LogAppEvent " + logEvent);
        }
    }
}
