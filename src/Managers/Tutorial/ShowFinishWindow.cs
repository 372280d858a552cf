/*
 * Final tutorial step. It slows time and opens a warning window with the localized finish text.
 * Closing the window calls Stop, which restores normal time and sends the step analytics, the
 * tutorial-completed event, and a "game" progression event with status Complete and score 1. It
 * then raises CompletedEvent.
 */
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using I2.Loc;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
	public class ShowFinishWindow : BaseTutorialStep
	{
		public override void Start()
		{
			GameManager.instance.SlowMotion.EnableSlowMotion(1f);

			var window = GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<WarningWindow>();
			window.DescriptionText = LocalizationManager.GetTranslation("Tutorial/Finish");
			// Completion depends on the window being closed, since Stop runs only through this
			// callback.
			window.CloseCallback += Stop;

			// Analytics
			GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:ShowFinishWindow:started"));
		}

		public override void Stop()
		{
			GameManager.instance.SlowMotion.DisableSlowMotion();

			// Analytics
			GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:ShowFinishWindow:completed"));

            GameManager.instance.Analytics.SendTutorialCompleted();

            GameManager.instance.Analytics.SendProgressionEvent(new AnalyticsProgressionEvent("game", new System.Collections.Hashtable {
                { AnalyticsEventParamName.ProgressionType, GameAnalyticsSDK.GAProgressionStatus.Complete },
                { AnalyticsEventParamName.Score, 1 }
            }));

            // Called after all analytics, so listeners of CompletedEvent see a tutorial already
            // reported as finished.
            base.Stop();
		}
	}
}
