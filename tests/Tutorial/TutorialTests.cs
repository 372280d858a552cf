/*
 * Plays the first-start tutorial through the real scenes, with the host pressing buttons and
 * triggering pickups as a player would. PlayToTheFirstEnemysDeath fills the shared car and
 * indicator fields and walks the scripted steps up to the bot's death. One test continues through
 * the medal hint, the finish window, the arena and a later restart. The other picks the medal up
 * during the slow motion.
 */
using System.Linq;
using Cinemachine;
using ru.alvivex.multiplayer_cars.Level.Bullets;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Level.Loot;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.OffscreenIndicator;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Tutorial
{
    public class TutorialTests : Game
    {
        /// <summary>
        /// Set during the shared walk and read by both tests afterwards.
        /// </summary>
        GameObject car, indicator;

        /// <summary>
        /// The camera's follow target shows which car it tracks at each step.
        /// </summary>
        static Transform Followed() => Object.FindObjectOfType<CinemachineVirtualCamera>().Follow;

        /// <summary>A first start played as the player does, up to the tutorial bot's death.</summary>
        void PlayToTheFirstEnemysDeath()
        {
            // With skipTutorial false this counts as a first start, so the tutorial scene loads in
            // offline mode.
            Level.Use(skipTutorial: false);
            Start(Level.Scenes);
            car = Level.PlayerCar();
            Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
            Assert.True(PhotonNetwork.offlineMode);
            var level = Manager.CurrentLevel;
            GameObject spawn = Find("WeaponBoxSpawn"), arrow = Find("TutorialArrow");
            indicator = Find("OffScreenIndicator");
            var pointer = indicator.GetComponent<OffscreenIndicator>();
            // At the start the bots, box spawn, arrow and indicator are all off, and the player's
            // car is the only car.
            Assert.False(level.LevelBotsManager.enabled || spawn.activeSelf || arrow.activeSelf || indicator.activeSelf);
            Assert.Same(car, pointer.Owner);
            Assert.Single(level.LevelCarsManager.GetAllCars());

            // Welcome: time runs down to a near stop, and nothing goes on until the player steers.
            Host.Run(3);
            // After three seconds time has slowed to at most 0.25 and the box has not appeared.
            Assert.InRange(Time.timeScale, 0, 0.25f);
            Assert.False(spawn.activeSelf);
            GameObject left = Find("GameUI.LeftButton");
            // The button is held until the spawn appears; the indicator then points at it, and
            // time returns to 1 only afterwards.
            Host.PointerDown(left);
            Level.Until(() => spawn.activeSelf);
            Host.PointerUp(left);
            Assert.True(indicator.activeSelf);
            Assert.Same(spawn, pointer.Target);
            Level.Until(() => Time.timeScale == 1);

            // The box gives the training gun; then one pacifist bot and the arrow at the fire button.
            Host.Trigger(Find("WeaponBoxSpawn.WeaponBox(Clone)"), Level.Body(car));
            // Touching the box gives the training gun and hides the indicator; the single other
            // car is the bot that spawns next.
            Assert.Equal("TutorialGun", car.GetComponent<BattleCar>().CurrentWeaponData.Ident);
            Assert.False(indicator.activeSelf);
            GameObject bot = level.LevelCarsManager.GetAllCars().Single(c => c != car);
            var data = bot.GetComponent<CarData>();
            var health = bot.GetComponent<Health>();
            Assert.Equal(("bot", 2, 50, BotType.Pacifist), (data.UserName, data.Medals, health.CurrentHealth, bot.GetComponent<BotCar>().Type));
            Assert.True(arrow.activeSelf);

            // Firing creates exactly one bullet, hides the arrow and moves the camera onto the
            // bot.
            level.LevelInputManager.FireButton.onClick.Invoke();
            Assert.Single(Object.FindObjectsOfType<Bullet>());
            Assert.False(arrow.activeSelf);
            Assert.Same(bot.transform, Followed());

            // Damage equal to the bot's current health kills it with the player as the attacker,
            // and the camera returns to the car.
            health.Damage(health.CurrentHealth, false, car);
            Assert.Same(car.transform, Followed());
        }

        [Fact]
        public void AFirstStartPlaysTheTutorialToTheEndThenAnArenaGameAndALaterStartDoesNot()
        {
            PlayToTheFirstEnemysDeath();

            // Slow motion for two seconds of real time, two more, then the indicator on a dropped medal.
            Host.Run(1);
            // At 1 s time is below half speed. At 3.5 s the indicator is still off. At 4.1 s time
            // is back to 1 and the indicator points at the dropped medal.
            Assert.InRange(Time.timeScale, 0, 0.5f);
            Host.Run(2.5f);
            Assert.False(indicator.activeSelf);
            Host.Run(0.6f);
            Assert.Equal(1, Time.timeScale);
            Assert.True(indicator.activeSelf);
            GameObject medal = indicator.GetComponent<OffscreenIndicator>().Target;
            Assert.NotNull(medal.GetComponent<Medal>());

            Host.Trigger(medal, Level.Body(car));
            Host.Run(0.5f);
            Assert.False(indicator.activeSelf);
            // Picking up the medal hides the indicator and slows time again while the finish
            // window shows.
            Assert.True(Time.timeScale < 1);
            var window = Object.FindObjectOfType<WarningWindow>();
            Assert.Equal("Well done! The tutorial is complete.", window.DescriptionText);
            // Completion is not saved while the window is open; closing it writes the flag into
            // the tutorial prefs JSON, and the next level is Arena at normal speed.
            Assert.False(Manager.Dynamic.Tutorial.IsComplete);
            WindowParts.Click(window.gameObject, "CloseButton");
            Assert.Contains("\"_isComplete\":true", PlayerPrefs.GetString(UserPrefs.Tutorial));
            Level.PlayerCar();
            Assert.Equal("Arena", SceneManager.GetActiveScene().name);
            Assert.Equal(1, Time.timeScale);
            AssertNoException();

            // A restart with the same flag ends in MainMenu once fading stops, and nothing logs
            // "Tutorial", because completion was saved.
            Level.Use(skipTutorial: false);
            Restart(Level.Scenes);
            Level.Until(() => SceneManager.GetActiveScene().name == "MainMenu" && !Initiate.areWeFading);
            Assert.True(Manager.Dynamic.Tutorial.IsComplete);
            Assert.DoesNotContain(Host.Log, l => l.Contains("Tutorial"));
        }

        [Fact]
        public void AMedalPickedUpDuringTheSlowMotionLeadsStraightToTheFinish()
        {
            PlayToTheFirstEnemysDeath();
            // One step lets the medal dropped at the death appear before it is picked up during
            // the slow motion.
            Host.Step();
            Host.Trigger(Object.FindObjectOfType<Medal>().gameObject, Level.Body(car));
            Assert.Equal(1, car.GetComponent<CarData>().Medals);

            // At 4.1 s, when the full walk would show the indicator, it stays off here and the
            // finish window is already open.
            Host.Run(4.1f);
            Assert.False(indicator.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<WarningWindow>());
            AssertNoException();
        }
    }
}
