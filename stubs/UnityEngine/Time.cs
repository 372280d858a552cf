// Stand-in for Unity's UnityEngine.Time, Coroutine and yield instructions (engine stand-in): simulated clocks.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        // Advanced only by Host.Step; kept in double so that many 1/60 s steps stay exact enough.
        internal static double Now;
        internal static double Unscaled;
        internal static double FixedNow;
        internal static float Delta;
        internal static float UnscaledDelta;
        internal static bool InFixedStep;
        private static float _fixedDeltaTime = 0.02f;

        public static float time => (float)(InFixedStep ? FixedNow : Now);
        public static float deltaTime => InFixedStep ? _fixedDeltaTime : Delta;
        public static float unscaledTime => (float)Unscaled;
        public static float unscaledDeltaTime => UnscaledDelta;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        internal static void Reset()
        {
            Now = Unscaled = FixedNow = 0;
            Delta = UnscaledDelta = 0f;
            InFixedStep = false;
            _fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Here a plain class with no base type; Unity's WaitForSecondsRealtime derives from
    /// CustomYieldInstruction.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float Seconds;

        public WaitForSecondsRealtime(float time)
        {
            Seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Stopped;
        internal bool Done;
        internal int ResumeFrame;
        internal double ResumeAt = double.NegativeInfinity;
        internal bool Realtime;
        internal bool EndOfFrame;
        internal Coroutine WaitFor;
    }
}
