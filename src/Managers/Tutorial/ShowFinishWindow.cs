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
			SingletonBehaviour<GameManager>.instance.SlowMotion.EnableSlowMotion(1f);

			var window = SingletonBehaviour<GameManager>.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<WarningWindow>();
			window.DescriptionText = LocalizationManager.GetTranslation("Tutorial/Finish");
			window.CloseCallback += Stop;

			// Analytics
			SingletonBehaviour<GameManager>.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:ShowFinishWindow:started"));
		}

		public override void Stop()
		{
			SingletonBehaviour<GameManager>.instance.SlowMotion.DisableSlowMotion();

			// Analytics
			SingletonBehaviour<GameManager>.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:ShowFinishWindow:completed"));

            SingletonBehaviour<GameManager>.instance.Analytics.SendTutorialCompleted();

            SingletonBehaviour<GameManager>.instance.Analytics.SendProgressionEvent(new AnalyticsProgressionEvent("game", new System.Collections.Hashtable {
                { AnalyticsEventParamName.ProgressionType, GameAnalyticsSDK.GAProgressionStatus.Complete },
                { AnalyticsEventParamName.Score, 1 }
            }));

            base.Stop();
		}
	}
}
