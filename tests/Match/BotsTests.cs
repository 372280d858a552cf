/*
 * Tests the bots in a city match, where PlayCity starts the match with the player and the first
 * bot. One test checks how the room is filled and refilled. The other pins a bot's pose and reads
 * its SteerTarget to see what it heads for.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Level.Cars;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Match
{
    public class BotsTests : Game
    {
        [Fact]
        public void TheMasterFillsTheRoomWithBotsOneASecondAndReplacesARemovedOne()
        {
            // Bots join one per second until MaxRoomPlayers is reached by the three-second mark,
            // each with a distinct car and a distinct user name.
            PlayCity();
            Assert.Single(Level.Bots());
            Host.Run(1);
            Assert.Equal(2, Level.Bots().Length);
            Host.Run(2);
            var cars = Manager.CurrentLevel.LevelCarsManager.GetAllCars();
            Assert.Equal(Manager.Static.GameParams.MaxRoomPlayers, cars.Count);
            Assert.Equal(cars.Count, cars.Select(c => c.GetComponent<CarData>().StaticIdent).Distinct().Count());
            Assert.Equal(cars.Count, cars.Select(c => c.GetComponent<CarData>().UserName).Distinct().Count());
            Assert.All(Level.Bots(), b => Assert.True(b.GetComponent<BotCar>().Type == BotType.Default && b.GetComponent<MoveableCar>().isAutoAccelerate));

            GameObject removed = Level.Bots()[0];
            // A bot with zero health is gone within half a second and is replaced, so the car
            // count stays the same.
            removed.GetComponent<Health>().CurrentHealth = 0;
            Host.Run(0.5f);
            Assert.False(removed);
            Assert.Equal(cars.Count, Manager.CurrentLevel.LevelCarsManager.GetAllCars().Count);

            // Switching offline mode off and on resets every bot to BotType.Default.
            Level.Bots()[0].GetComponent<BotCar>().Type = BotType.None;
            Manager.GameServer.OfflineMode = false;
            Manager.GameServer.OfflineMode = true;
            Assert.All(Level.Bots(), b => Assert.Equal(BotType.Default, b.GetComponent<BotCar>().Type));
            AssertNoException();
        }

        [Theory]
        [InlineData(BotType.Default, 1, -1, 1)]
        [InlineData(BotType.Pacifist, -1, -1, -1)]
        public void ABotHeadsForAMedalThenAnEnemyItFiresAtThenAWeaponBox(BotType type, int medal, int enemy, int box)
        {
            GameObject car = PlayCity();
            Host.Run(1);
            // The second bot is sent far away, so only the first bot and the player matter.
            Level.Bots()[1].transform.position = new Vector3(100, 0, 0);
            GameObject bot = Level.Bots()[0];
            bot.GetComponent<BotCar>().Type = type;
            var battle = bot.GetComponent<BattleCar>();
            battle.AddWeapon(Manager.Static.GetWeaponByIdent("FireBallGun"));
            car.transform.position = new Vector3(100, 0, 100);
            GameObject star = Object.Instantiate(Manager.Static.GameParams.GetMedalResourceData().Prefab, new Vector3(5, 0, -30), Quaternion.identity);
            // steerAfter puts the bot back at (0, 0, -20) facing +x twice: once after the given
            // wait and once 0.05 seconds later. SteerTarget is therefore read for that fixed pose.
            System.Func<float, float> steerAfter = seconds =>
            {
                for (int i = 0; i < 2; i++)
                {
                    bot.transform.SetPositionAndRotation(new Vector3(0, 0, -20), Quaternion.Euler(0, 90, 0));
                    Host.Run(i == 0 ? seconds : 0.05f);
                }
                return bot.GetComponent<MoveableCar>().SteerTarget;
            };

            // The medal sits 5 ahead of the bot and 10 toward -z. The enemy is then placed 2 ahead
            // and 2 toward +z, and the two are expected to give opposite signs for a Default bot.
            // A Pacifist gives -1 throughout.
            Assert.Equal(medal, steerAfter(5.1f));
            car.transform.position = new Vector3(2, 0, -18);
            Object.Destroy(star);
            Assert.Equal(enemy, steerAfter(0.05f));
            // CanFire ends false for the Default bot and true for the Pacifist.
            Assert.Equal(type == BotType.Pacifist, battle.CanFire);
            car.transform.position = new Vector3(100, 0, 100);
            // With the player far away and no medal left, the bot heads for a weapon box after
            // another 5.1 seconds.
            Assert.Equal(box, steerAfter(5.1f));
            AssertNoException();
        }
    }
}
