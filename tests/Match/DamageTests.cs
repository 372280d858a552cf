/*
 * Tests damage in a city match: falling off the level, head-on hits with a cooldown, the hit flash
 * on materials, and the medals a dead car drops. PlayCity returns the player's car and can also
 * hand out the bot it starts with.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Level.Loot;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Match
{
    public class DamageTests : Game
    {
        [Fact]
        public void ThePlayersFallFinishesTheGame()
        {
            GameObject car = PlayCity(out _);
            var user = Manager.Dynamic.God;
            car.GetComponent<CarData>().AddMedals(3);

            // At a height of -11 the car counts as fallen and is removed within 0.1 seconds. Of
            // its 3 medals, one is left in the scene and the money rises from 100 to 103.
            car.transform.position = new Vector3(0, -11, 0);
            Host.Run(0.1f);
            Assert.False(car);
            Assert.Single(Object.FindObjectsOfType<Medal>());
            Assert.Equal(103, user.SoftMoney);
            Assert.Equal(1, user.Statistics.GamesFinished);
            Assert.Null(Object.FindObjectOfType<FinishGameWindow>());
            // The finish window appears only after about another second.
            Host.Run(1);
            Assert.NotNull(Object.FindObjectOfType<FinishGameWindow>());
            AssertNoException();
        }

        [Fact]
        public void AHardHeadOnHitDamagesOncePerCooldownAndAZeroedDamageIsDropped()
        {
            GameObject car = PlayCity(out GameObject bot);
            var health = car.GetComponent<Health>();
            car.transform.position = Vector3.zero;
            bot.transform.position = new Vector3(0, 0, 3);
            var body = bot.GetComponentInChildren<Rigidbody>();

            // At a closing speed of 1 nothing happens. At 5 with a sideways normal of (3, 0, -1)
            // there is still no damage. Only a straight hit at 5 takes 10 health.
            body.velocity = new Vector3(0, 0, -1);
            Host.Run(0.05f);
            Host.Collide(Level.Body(car), Level.Body(bot), new Vector3(0, 0, -1));
            Assert.Equal(100, health.CurrentHealth);

            body.velocity = new Vector3(0, 0, -5);
            Host.Run(0.05f);
            Host.Collide(Level.Body(car), Level.Body(bot), new Vector3(3, 0, -1));
            Assert.Equal(100, health.CurrentHealth);
            Host.Collide(Level.Body(car), Level.Body(bot), new Vector3(0, 0, -5));
            Assert.Equal(90, health.CurrentHealth);
            Assert.Same(bot, health.LastDamageBy);
            // A second hit right away is ignored, and one second later a hit takes another 10.
            Host.Collide(Level.Body(car), Level.Body(bot), new Vector3(0, 0, -5));
            Assert.Equal(90, health.CurrentHealth);
            Host.Run(1);
            Host.Collide(Level.Body(car), Level.Body(bot), new Vector3(0, 0, -5));
            Assert.Equal(80, health.CurrentHealth);

            int damaged = 0;
            health.OnDamaged.AddListener(d => damaged++);
            // A modifier of 0.05 scales 10 down to 0.5, which leaves health at 80 and raises no
            // OnDamaged event.
            health.DamageModifier = 0.05f;
            health.Damage(10, false);
            Assert.Equal(80, health.CurrentHealth);
            Assert.Equal(0, damaged);
            AssertNoException();
        }

        [Fact]
        public void AHitFlashesTheCarAndGivesEachRendererItsOwnMaterialBack()
        {
            GameObject car = PlayCity();
            Renderer body = Level.Body(car).GetComponent<Renderer>();
            // A renderer is added under Top so the flash must handle two renderers with different
            // materials.
            Renderer top = GameObjectUtils.FindDescendentTransform(car.transform, "Top").gameObject.AddComponent<MeshRenderer>();
            Material bodyMaterial = body.sharedMaterial, topMaterial = top.sharedMaterial;

            // During the flash both renderers share one flash material. After a second each has
            // its own material back.
            car.GetComponent<Health>().Damage(10, false);
            Assert.NotSame(bodyMaterial, body.sharedMaterial);
            Assert.Same(body.sharedMaterial, top.sharedMaterial);
            Host.Run(1);
            Assert.Same(bodyMaterial, body.sharedMaterial);
            Assert.Same(topMaterial, top.sharedMaterial);
            AssertNoException();
        }

        [Theory]
        [InlineData(7, 3)]
        [InlineData(30, 10)]
        public void ADeadCarDropsItsShareOfMedalsAndItsKillIsCounted(int medals, int dropped)
        {
            // From the two cases, 7 medals drop 3 and 30 drop 10.
            GameObject car = PlayCity(out GameObject bot);
            bot.GetComponent<CarData>().AddMedals(medals);

            // Damage credited to the player's car removes the bot, drops its medals and counts the
            // kill, all within one step.
            bot.GetComponent<Health>().Damage(1000, false, car);
            Host.Step();
            Assert.False(bot);
            Assert.Equal(dropped, Object.FindObjectsOfType<Medal>().Length);
            Assert.Equal(1, Manager.Dynamic.God.Statistics.PlayersKilled);
            AssertNoException();
        }
    }
}
