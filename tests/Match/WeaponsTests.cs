/*
 * Drives weapon rules through a City game with the player's car and bots: box pickup and firing,
 * the weapon queue, the speed-up platform, medals, explosions and rocket homing. Each test places
 * objects, raises triggers or collisions through Host and advances game time. It then reads the
 * resulting state of cars, bullets and pickups, and ends by asserting that nothing threw.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Level.Bullets;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Utils;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Match
{
    public class WeaponsTests : Game
    {
        /// <summary>
        /// Returns the player's car after 1.5 s of game time in City; the first test expects the
        /// weapon box clone to exist by then.
        /// </summary>
        GameObject Play()
        {
            GameObject car = PlayCity();
            Host.Run(1.5f);
            return car;
        }

        [Fact]
        public void AWeaponBoxArmsTheCarAndTheFireButtonFiresItsBullets()
        {
            GameObject car = Play();
            var fire = Manager.CurrentLevel.LevelInputManager.FireButton;
            GameObject box = Find("WeaponBoxSpawn.WeaponBox(Clone)");

            Host.Trigger(box, Level.Body(car));
            var weapon = car.GetComponent<BattleCar>().CurrentWeaponData;
            Assert.True(weapon.Wearable);
            Assert.True(fire.gameObject.activeSelf);
            Assert.False(box.activeSelf);

            // The fire button hides at once. After 2 s every bullet counted by BulletsCount exists
            // and the car holds no weapon, and 3 s later (5 s after the shot) the box is active
            // again.
            fire.onClick.Invoke();
            Assert.False(fire.gameObject.activeSelf);
            Host.Run(2);
            Assert.Equal((int)weapon.BulletsCount, Object.FindObjectsOfType<Bullet>().Length);
            Assert.Null(car.GetComponent<BattleCar>().CurrentWeaponData);
            Host.Run(3);
            Assert.True(box.activeSelf);
            AssertNoException();
        }

        [Fact]
        public void TheNewestWeaponWaitsItsTurnAndPlatformsAndMedalsGiveTheirs()
        {
            GameObject car = Play();
            var battle = car.GetComponent<BattleCar>();
            var data = Manager.Static;
            // Three weapons are added in order. The first added is current, and after one shot the
            // newest, RocketLauncher, takes over rather than MineLayer. The SpeedUp effect the
            // platform attached is gone a second later.
            battle.AddWeapon(data.GetWeaponByIdent("FireBallGun"));
            battle.AddWeapon(data.GetWeaponByIdent("MineLayer"));
            battle.AddWeapon(data.GetWeaponByIdent("RocketLauncher"));
            Host.Trigger(Find("SpeedUpPlatform"), Level.Body(car));
            Assert.NotNull(GameObjectUtils.FindDescendentTransform(car.transform, "SpeedUp(Clone)"));
            Assert.Equal("FireBallGun", battle.CurrentWeaponData.Ident);

            battle.Fire();
            Host.Run(1);
            Assert.Equal("RocketLauncher", battle.CurrentWeaponData.Ident);
            Assert.Null(GameObjectUtils.FindDescendentTransform(car.transform, "SpeedUp(Clone)"));

            // A medal pickup adds one to CarData.Medals and destroys the medal;
            // Assert.False(medal) relies on Unity's bool conversion, which is false for a
            // destroyed object.
            GameObject medal = Object.Instantiate(data.GameParams.GetMedalResourceData().Prefab);
            Host.Trigger(medal, Level.Body(car));
            Host.Step();
            Assert.Equal(1, car.GetComponent<CarData>().Medals);
            Assert.False(medal);
            AssertNoException();
        }

        [Fact]
        public void TheSpeedUpPlatformSendsThePlayersCarAndABotOnFaster()
        {
            GameObject car = PlayCity(out GameObject bot);
            foreach (GameObject c in new[] { car, bot })
            {
                var body = c.GetComponentInChildren<Rigidbody>();
                Vector3 forward = c.transform.forward;
                // Each car starts at speed 6 along its own forward; half a second after the
                // platform trigger its forward speed must lie between 10 and 20.
                body.velocity = forward * 6;

                Host.Trigger(Find("SpeedUpPlatform"), Level.Body(c));
                Host.Run(0.5f);

                Assert.InRange(Vector3.Dot(body.velocity, forward), 10, 20);
            }
            AssertNoException();
        }

        [Theory]
        [InlineData("FireBall")]
        [InlineData("Mine")]
        public void AnExplosionDamagesAndPushesTheOtherCarsInItsRadius(string ident)
        {
            Play();
            GameObject owner = Level.Bots()[0], target = Level.Bots()[1];
            // The bullet sits at z -0.5, the target at 0 and the owner at 0.5, so both cars are
            // close to the blast, yet only the target may lose health.
            owner.transform.position = new Vector3(0, 0, 0.5f);
            target.transform.position = Vector3.zero;
            // The target's body is built from two colliders: it is still hit once.
            Level.Body(target).AddComponent<BoxCollider>();
            var data = Manager.Static.GetBulletByIdent(ident);
            GameObject bullet = Object.Instantiate(data.Prefab, new Vector3(0, 0, -0.5f), Quaternion.identity);
            bullet.GetComponent<Bullet>().BulletStaticData = data;
            bullet.GetComponent<Bullet>().Owner = owner;

            Host.Collide(bullet, Level.Body(target), Vector3.forward);
            Host.Step();
            // Health starts at 100, so a single hit leaves 100 minus the bullet's Damage; counting
            // the hit once per collider would leave less.
            Assert.Equal(100 - data.Damage, target.GetComponent<Health>().CurrentHealth);
            Assert.NotEqual(Vector3.zero, target.GetComponentInChildren<Rigidbody>().velocity);
            Assert.Equal(100, owner.GetComponent<Health>().CurrentHealth);
            // The bullet is destroyed by its explosion.
            Assert.False(bullet);
            AssertNoException();
        }

        [Fact]
        public void ARocketTurnsTowardTheNearestOtherCar()
        {
            PlayCity();
            GameObject owner = Level.Bots()[0];
            // The owner's car is built from several colliders, all in the seek radius.
            for (int i = 0; i < 4; i++)
            {
                Level.Body(owner).AddComponent<BoxCollider>();
            }
            Host.Run(1.5f);
            GameObject[] others = Level.Bots().Where(b => b != owner).ToArray();
            GameObject near = others[0], far = others[1];
            // Near is 10 to the right and far 12 to the left of the owner, whose extra colliders
            // also lie in the seek radius.
            owner.transform.position = Vector3.zero;
            near.transform.position = new Vector3(10, 0, 0);
            far.transform.position = new Vector3(-12, 0, 0);
            var data = Manager.Static.GetBulletByIdent("Rocket");
            GameObject rocket = Object.Instantiate(data.Prefab, new Vector3(0, 0, 1), Quaternion.identity);
            rocket.GetComponent<Bullet>().BulletStaticData = data;
            rocket.GetComponent<Bullet>().Owner = owner;

            Host.Run(0.5f);
            // A forward.x between 0.1 and 1 after half a second shows the rocket turned right
            // toward near, not left toward far and not back at its owner.
            Assert.InRange(rocket.transform.forward.x, 0.1f, 1);
            AssertNoException();
        }
    }
}
