/*
 * Tutorial step that leads the player to the weapon box. Start activates the box spawn, makes the
 * box pulse, points the off-screen indicator at the spawn and shows it, then listens for the god
 * car's weapon change. The first weapon change of any kind hides the indicator, removes the
 * listener and completes the step.
 */
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
	public class ShowWeaponBoxStep : BaseTutorialStep
	{
		private GameObject _offscreenIndicator;
		private BattleCar _godCarBattleCar;

		public override void Start()
		{
			var weaponBoxSpawn = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("WeaponBoxSpawn").gameObject;
			weaponBoxSpawn.SetActive(true);

			var weaponBox = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("WeaponBox(Clone)");
			// The box may be absent, in which case the step goes on without the pulse.
			if (weaponBox)
			{
				// Loops of -1 repeat forever: the box scales to 2 over 0.5 s and back in yoyo
				// fashion, and nothing here stops the tween.
				weaponBox.DOScale(new Vector3(2, 2, 2), 0.5f).SetLoops(-1, LoopType.Yoyo);
			}

			_offscreenIndicator = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("OffScreenIndicator").gameObject;
			_offscreenIndicator.GetComponent<Utils.OffscreenIndicator.OffscreenIndicator>().Target = weaponBoxSpawn;
			_offscreenIndicator.SetActive(true);


			var godCar = GameManager.instance.CurrentLevel.LevelCarsManager.GetGodCar();

			_godCarBattleCar = godCar.GetComponent<BattleCar>();
			_godCarBattleCar.OnWeaponChanged.AddListener(OnWeaponPickUp);

			// Analytics
			GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:ShowWeaponBox:started"));
		}

		/// <summary>
		/// The new weapon is not checked, so any weapon change ends the step.
		/// </summary>
		private void OnWeaponPickUp(WeaponStaticData newWeaponStaticData)
		{
			_offscreenIndicator.SetActive(false);
			_godCarBattleCar.OnWeaponChanged.RemoveListener(OnWeaponPickUp);

			// Analytics
			GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:ShowWeaponBox:completed"));

			Stop();
		}
	}
}
