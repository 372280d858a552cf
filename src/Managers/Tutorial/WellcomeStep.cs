/*
 * Welcome tutorial step. Start calls FullStop(3f) and starts a coroutine that checks every frame
 * until the god car's Steer is no longer zero within FloatComparer.kEpsilon. Once steering begins,
 * it turns slow motion off, completes the step and sends the completed analytics after Stop.
 */
using System.Collections;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Assertions.Comparers;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
	public class WellcomeStep : BaseTutorialStep
	{
		private GameObject _godCar;
		private MoveableCar _godCarMoveableCar;

		public override void Start()
		{
			GameManager.instance.SlowMotion.FullStop(3f);
			
			_godCar = GameManager.instance.CurrentLevel.LevelCarsManager.GetGodCar();
			_godCarMoveableCar = _godCar.GetComponent<MoveableCar>();

			CoroutineManager.instance.StartCoroutine(WaitForCarRotate());

			// Analytics
			GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:WellcomeStep:started"));
		}

		private IEnumerator WaitForCarRotate()
		{
			// WaitForEndOfFrame is not affected by Time.timeScale, so this polling keeps running
			// while time is stopped.
			while (FloatComparer.AreEqual(_godCarMoveableCar.Steer, 0f, FloatComparer.kEpsilon))
			{
				yield return new WaitForEndOfFrame();
			}

			// Normal time is restored before Stop, so the next step starts at full speed.
			GameManager.instance.SlowMotion.DisableSlowMotion();

			// Allow new step
			Stop();

			// Analytics
			GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:WellcomeStep:completed"));
            
			yield return null;
		}
	}
}
