/*
 * Drives the game's managers through the test host and checks what they do from outside. Analytics
 * calls show up as lines in the host log, slow motion and quality show up in Unity's time and
 * quality settings, the FPS readout shows up as GUI text, and reachability shows up as event
 * counts. Each test gets the managers from Start() in the Game base, usually clears Host.Log so
 * only its own calls are compared, and advances simulated time with Host.Run or Host.Step before
 * asserting.
 */
using System.Collections;
using System.Linq;
using GameAnalyticsSDK;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Systems
{
    public class ManagersTests : Game
    {
        /// <summary>
        /// Keeps only the lines from the three analytics services, in log order, so other log
        /// output between calls cannot break the ordered comparisons.
        /// </summary>
        private static string[] Services() => Host.Log
            .Where(l => l.StartsWith("Log: GameAnalytics") || l.StartsWith("Log: UnityAnalytics") || l.StartsWith("Log: Facebook"))
            .ToArray();

        [Fact]
        public void EveryAnalyticsCallReachesTheServicesInOrderEachAsItHandlesIt()
        {
            AnalyticsManager analytics = Start().Analytics;
            // Clearing after Start drops whatever the managers logged while starting, so the
            // comparison sees only the five calls that follow.
            Host.Log.Clear();

            analytics.SendEvent(new AnalyticsEvent("shop:open"));
            analytics.SendProgressionEvent(new AnalyticsProgressionEvent("game", new Hashtable {
                { AnalyticsEventParamName.ProgressionType, GAProgressionStatus.Complete },
                { AnalyticsEventParamName.Score, 3 } }));
            analytics.SendProgressionEvent(new AnalyticsProgressionEvent("level",
                new Hashtable { { AnalyticsEventParamName.ProgressionType, GAProgressionStatus.Start } }));
            analytics.SendRegistrationCompleted();
            analytics.SendTutorialCompleted();

            // The expected lines show which service handles which call. A plain event goes to all
            // three services. Progression events go only to GameAnalytics, and the score appears
            // only when it is given. Registration and tutorial completion go only to Facebook,
            // under its standard event names.
            Assert.Equal(new[] {
                "Log: GameAnalytics: NewDesignEvent shop:open",
                "Log: UnityAnalytics: CustomEvent shop:open",
                "Log: Facebook: LogAppEvent shop:open",
                "Log: GameAnalytics: NewProgressionEvent Complete game score=3",
                "Log: GameAnalytics: NewProgressionEvent Start level",
                "Log: Facebook: LogAppEvent fb_mobile_complete_registration",
                "Log: Facebook: LogAppEvent fb_mobile_tutorial_completion" }, Services());
            AssertNoException();
        }

        [Fact]
        public void ResumingTheAppActivatesFacebookAgainAndPausingDoesNot()
        {
            Start();
            Host.Log.Clear();

            Host.ApplicationPause(true);
            // Pausing must log nothing from the services; only the unpause logs a single
            // ActivateApp.
            Assert.Empty(Services());
            Host.ApplicationPause(false);
            Assert.Equal(new[] { "Log: Facebook: ActivateApp" }, Services());
        }

        [Fact]
        public void TimeTweensToSlowMotionToANearStopAndBack()
        {
            SlowMotionManager slowMotion = Start().SlowMotion;

            // DOTween runs these tweens on scaled time, so each slows itself down on the way in.
            slowMotion.FullStop(3f);
            // Forty seconds is far longer than the three-second stop, because a tween on scaled
            // time moves more slowly as it lowers the scale.
            Host.Run(40);
            Assert.True(Time.timeScale < 0.005f);
            // The fixed step is checked exactly, while the time scale only has an upper bound.
            Assert.Equal(0.0001f, Time.fixedDeltaTime);

            slowMotion.DisableSlowMotion();
            // Two seconds are enough on the way back, since the tween speeds up as the scale
            // rises; 0.02 is Unity's default fixed step.
            Host.Run(2);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0.02f, Time.fixedDeltaTime);

            slowMotion.EnableSlowMotion(1f);
            Host.Run(8);
            // The tolerances allow for the tween not landing exactly after eight seconds. The pair
            // keeps the default ratio: 0.02 × 0.05 = 0.001.
            Assert.Equal(0.05f, Time.timeScale, 0.002f);
            Assert.Equal(0.001f, Time.fixedDeltaTime, 0.0001f);
        }

        [Fact]
        public void ATweenToTheScaleInForceIsSkippedAndStopsTheRunningOne()
        {
            SlowMotionManager slowMotion = Start().SlowMotion;

            slowMotion.EnableSlowMotion(1f);
            // Disable runs before any frame, while the scale is still 1. The result stays at 1, so
            // the tween to the scale already in force is skipped and the slow-motion tween just
            // started is stopped.
            slowMotion.DisableSlowMotion();
            Host.Run(8);

            Assert.Equal(1f, Time.timeScale, 0.002f);
        }

        // One 10 s window at each frame rate; returns the quality level after each.
        private static int[] Windows(params int[] fps)
        {
            // The windows run back to back, so each one starts from the level the previous one
            // left; for example, 25 fps gives frames of 0.04 s.
            return fps.Select(f =>
            {
                Host.FrameTime = 1f / f;
                Host.Run(10);
                return QualitySettings.GetQualityLevel();
            }).ToArray();
        }

        [Fact]
        public void QualityStepsWithTheFrameRateAndStopsAfterFlickering()
        {
            PerformanceManager performance = Start().Performance;
            // A short run lets the managers finish their first frames before the windows start.
            Host.Run(0.1f);

            Assert.Equal(60, Application.targetFrameRate);
            // The level goes 3, 2, 3, 2 as the rate drops and recovers. After that flip-flop the
            // last 25 fps window still leaves it at 2, and the QualityManager component is gone.
            Assert.Equal(new[] { 3, 2, 3, 2, 2 }, Windows(60, 25, 60, 25, 25));
            Assert.Null(performance.GetComponent<QualityManager>());
        }

        [Fact]
        public void QualityAdaptationStopsAfterSevenStableWindows()
        {
            PerformanceManager performance = Start().Performance;
            Host.Run(0.1f);

            // Rates from 31 to 54 keep level 2, and after these six windows the component is still
            // present.
            Assert.Equal(new[] { 2, 2, 2, 2, 2, 2 }, Windows(40, 40, 40, 40, 31, 54));
            Assert.NotNull(performance.GetComponent<QualityManager>());
            // The seventh stable window at 40 fps removes the component, so the following 60 fps
            // window no longer raises the level.
            Assert.Equal(new[] { 2, 2 }, Windows(40, 60));
            Assert.Null(performance.GetComponent<QualityManager>());
        }

        [Fact]
        public void TheFpsDisplayShowsTheFrameRateAndToggles()
        {
            PerformanceManager performance = Start().Performance;
            Host.FrameTime = 1f / 25;

            // The first toggle needs a couple of seconds before it reads 25 fps; hiding and
            // showing again take effect on the next frame.
            performance.SwitchFPS();
            Host.Run(2);
            Assert.Equal(new[] { "25 fps" }, Host.Gui);
            performance.SwitchFPS();
            Host.Step();
            Assert.Empty(Host.Gui);
            performance.SwitchFPS();
            Host.Step();
            Assert.Equal(new[] { "25 fps" }, Host.Gui);
        }

        [Fact]
        public void TheInternetEventFiresWhenReachabilityChanges()
        {
            InternetManager internet = Start().Internet;
            int changes = 0;
            internet.InternetAvailableChanged.AddListener(() => changes++);
            // The listener fires once at start even though reachability starts out reachable, so
            // the first check counts as a change.
            Host.Run(0.1f);
            Assert.Equal(1, changes);
            Assert.True(internet.InternetAvailable);

            Application.internetReachability = NetworkReachability.NotReachable;
            Host.Run(0.5f);
            Assert.Equal(2, changes);
            Assert.False(internet.InternetAvailable);

            // Carrier data also counts as available, so any reachable kind raises the event again.
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Host.Run(0.5f);
            Assert.Equal(3, changes);
            Assert.True(internet.InternetAvailable);
        }
    }
}
