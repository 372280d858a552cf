/*
 * Calls EnableSlowMotion(1f) and completes at once, so the next step starts in slow motion.
 */
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
	public class StartSlowMotionStep : BaseTutorialStep
	{
		public override void Start()
		{
			GameManager.instance.SlowMotion.EnableSlowMotion(1f);
			Stop();
		}
	}
}
