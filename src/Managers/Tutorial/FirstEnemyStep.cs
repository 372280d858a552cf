/*
 * Tutorial step that teaches shooting the first enemy. Start spawns a bot, weakens it and makes it
 * a pacifist, shows the tutorial arrow at the fire button, and waits for the god car to fire.
 * OnFire hides the arrow, points the camera at the bot alone and calls IncreaseFieldOfView(-2f).
 * OnBotCarDeath reverses both camera changes and completes the step. Each handler removes its own
 * listener, so it runs only once.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
    public class FirstEnemyStep : BaseTutorialStep
    {
        private GameObject _botCar;
        private Health _botCarHealth;
        private GameObject _godCar;
        private BattleCar _godCarBattleCar;

        public override void Start()
        {
            // Spawn bot
            var currentLevel = GameManager.instance.CurrentLevel;
            currentLevel.LevelBotsManager.AddBot();

            // Setup bot settings
            _botCar = currentLevel.LevelCarsManager.GetAllCars().FindLast(car => car.GetComponent<BotCar>().Type != BotType.None);
            _botCarHealth = _botCar.GetComponent<Health>();
            
            _botCarHealth.MaxHealth = 50;
            _botCar.GetComponent<CarData>().Medals = 2;
            _botCar.GetComponent<CarData>().UserName = "bot";
            _botCar.GetComponent<BotCar>().Type = BotType.Pacifist;

            _botCarHealth.OnDeath.AddListener(OnBotCarDeath);

            // Setup indicator
            var fireButton = currentLevel.LevelInputManager.FireButton;
            var indicatorPosition = fireButton.gameObject.transform.position;
            var fireButtonRect = fireButton.gameObject.GetComponent<RectTransform>().rect;
            // Moves the arrow's target by the button rect's xMin, which is its left edge measured
            // from the pivot.
            indicatorPosition.x += fireButtonRect.xMin;

            var arrow = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("TutorialArrow").gameObject;
            arrow.SetActive(true);
            GameObjectUtils.FindDescendentTransform(arrow.transform, "Body").gameObject.transform.position = indicatorPosition;

            // Wait for the first shot of GodCar
            _godCar = currentLevel.LevelCarsManager.GetGodCar();
            _godCarBattleCar = _godCar.GetComponent<BattleCar>();
            
            // Completion is driven by events: nothing further happens until the god car fires.
            _godCarBattleCar.OnFire.AddListener(OnFire);
            
            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:FirstEnemy:started"));
        }

        private void OnFire()
        {
            _godCarBattleCar.OnFire.RemoveListener(OnFire);
            GameObjectUtils.FindDescendentTransformByPathOnRootTransform("TutorialArrow").gameObject.SetActive(false);
            
            // Setup camera
            // Give only BotCar to camera
            GameManager.instance.CurrentLevel.LevelCameraManager.addTarget(_botCar);
            // Paired with the +2 call in OnBotCarDeath, so the field of view returns to its
            // earlier value.
            GameManager.instance.CurrentLevel.LevelCameraManager.IncreaseFieldOfView(-2f);
            
            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:FirstEnemy:fire"));
        }

        private void OnBotCarDeath()
        {
            // Setup camera
            // Give again only GodCar to camera CameraTargetGroup
            GameManager.instance.CurrentLevel.LevelCameraManager.IncreaseFieldOfView(2f);
            // addTarget replaces the camera's targets, so after this only the god car is followed
            // again.
            GameManager.instance.CurrentLevel.LevelCameraManager.addTarget(_godCar);
            _botCarHealth.OnDeath.RemoveListener(OnBotCarDeath);
            
            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:FirstEnemy:completed"));
            
            // Called last, so the completed analytics are sent before CompletedEvent lets the next
            // step start.
            Stop();
        }
    }
}
