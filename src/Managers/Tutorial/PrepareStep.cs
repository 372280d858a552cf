/*
 * Opening tutorial step that prepares the level and completes at once. It disables the bot
 * manager, hides the weapon box spawn, gives the box inside it the TutorialGun weapon, binds the
 * off-screen indicator to the god car while keeping it hidden, and hides the tutorial arrow.
 * Because base.Stop is called inside Start, CompletedEvent listeners run before Start returns.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Level.Loot;
using ru.alvivex.multiplayer_cars.Level.Spawn;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
    public class PrepareStep : BaseTutorialStep
    {
        public override void Start()
        {
            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:Prepare:started"));

            // Enable/disable objects as needed for this game mode
            GameManager.instance.CurrentLevel.LevelBotsManager.enabled = false;

            var weaponBoxSpawn = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("WeaponBoxSpawn").gameObject;
            weaponBoxSpawn.SetActive(false);
            weaponBoxSpawn.GetComponent<NetworkSpawnableObject>().RecreateDelay = -1;

            // The box is found as an instantiated child of the spawn, so it must already exist
            // when this step runs.
            var weaponBox = GameObjectUtils.FindDescendentTransform(weaponBoxSpawn.transform, "WeaponBox(Clone)").gameObject;
            weaponBox.GetComponent<WeaponBox>().SetCustomWeapon(GameManager.instance.Static.GetWeaponByIdent("TutorialGun"));
            
            var godCar = GameManager.instance.CurrentLevel.LevelCarsManager.GetGodCar();

            var offScreenIndicator = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("OffScreenIndicator").gameObject;
            offScreenIndicator.SetActive(false);
            // Only the owner is set here; the target is assigned by later steps.
            offScreenIndicator.GetComponent<Utils.OffscreenIndicator.OffscreenIndicator>().Owner = godCar;

            var tutorialArrow = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("TutorialArrow").gameObject;
            tutorialArrow.SetActive(false);

            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:Prepare:completed"));

            // Calls the base Stop directly, which only raises CompletedEvent.
            base.Stop();
        }
    }
}
