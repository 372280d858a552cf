// Stand-in for Unity's UnityEngine.Debug, Application, Input and their enums (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert, numbered 1, which is absent here.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    // Every line goes to Host.Log ("Log: ...", "Warning: ...", "Error: ...", "Exception: ..."), the console
    // and Application.logMessageReceived.
    public static class Debug
    {
        /// <summary>
        /// Always false here. Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message)
        {
            Write(LogType.Log, "Log", message?.ToString() ?? "Null", "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, "Warning", message?.ToString() ?? "Null", "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, "Error", message?.ToString() ?? "Null", "");
        }

        public static void LogException(System.Exception exception)
        {
            Write(LogType.Exception, "Exception", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, string label, string text, string stackTrace)
        {
            string line = label + ": " + text;
            Host.Log.Add(line);
            System.Console.WriteLine(type == LogType.Exception ? line + "\n" + stackTrace : line);
            Application.Raise(text, stackTrace, type);
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Settable by the host and tests; Host.Reset puts it back to ReachableViaLocalAreaNetwork.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Fixed at LinuxPlayer whatever the real host is.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    // Values come from Host.SetAxis / Host.SetButton; a button pressed between frames is "down" during the next frame.
    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, int> DownFrame = new Dictionary<string, int>();

        /// <summary>
        /// An axis that was never set reads 0 here. Unity throws ArgumentException for an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return DownFrame.TryGetValue(buttonName, out int frame) && frame == Time.frameCount;
        }

        internal static void SetButton(string name, bool down)
        {
            if (!down)
            {
                DownFrame.Remove(name);
            }
            else if (!DownFrame.ContainsKey(name))
            {
                DownFrame[name] = Time.frameCount + 1;
            }
        }

        internal static void Reset()
        {
            Axes.Clear();
            DownFrame.Clear();
        }
    }
}
