/*
 * Tests the start of a city match and its leaderboard. It checks where and how the player's car
 * spawns, that it is driven by the level's input and followed by the camera, and how medal counts
 * order the leaderboard rows. Row builds one expected line of the leaderboard text.
 */
using System.Linq;
using Cinemachine;
using ru.alvivex.multiplayer_cars.Level.Cars;
using Tests.Support;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Match
{
    public class LevelTests : Game
    {
        [Fact]
        public void InTheRoomThePlayersCarIsSpawnedDrivenAndFollowed()
        {
            GameObject car = PlayCity(() => Manager.Dynamic.God.Name = "Ann");
            var level = Manager.CurrentLevel;
            var user = Manager.Dynamic.God;

            // The player spawns within 5 units of x = 0 and between z = 25 and z = 35 at ground
            // level, facing the origin.
            Vector3 at = car.transform.position;
            Assert.InRange(at.x, -5, 5);
            Assert.InRange(at.z, 25, 35);
            Assert.Equal(0, at.y, 3);
            Assert.True(Vector3.Angle(car.transform.forward, -car.transform.position) < 0.1f);
            var data = car.GetComponent<CarData>();
            Assert.True(data.IsGod);
            Assert.Equal("Ann", data.UserName);
            Assert.Equal(user.CurrentCarIdent, data.StaticIdent);
            Assert.Equal(BotType.None, car.GetComponent<BotCar>().Type);
            // Both the car and its body sit on layer 10.
            Assert.Equal(10, car.layer);
            Assert.Equal(10, Level.Body(car).layer);
            Assert.Same(level.LevelInputManager, car.GetComponent<MoveableCar>().LevelInputManager);
            Assert.True(level.LevelInputManager.enabled);
            var cam = Find("MainVirtualCamera1").GetComponent<CinemachineVirtualCamera>();
            Assert.Same(car.transform, cam.Follow);
            Assert.Equal(1, user.Statistics.GamesStarted);
            Assert.False(level.LevelInputManager.FireButton.gameObject.activeSelf);
            AssertNoException();
        }

        [Fact]
        public void TheLeaderboardListsTheTopThreeAndThePlayersRank()
        {
            GameObject car = PlayCity(() => Manager.Dynamic.God.Name = "Ann");
            // After 2.5 seconds the room holds three bots, which is why the player ranks fourth.
            Host.Run(2.5f);
            var cars = Manager.CurrentLevel.LevelCarsManager.GetAllCars().ToArray();
            var text = Find("GameUI.LeaderboardPanel.LeaderboardText").GetComponent<TMP_Text>();
            string medal = Manager.Static.GameParams.GetMedalResourceData().Name;
            string Row(int rank, GameObject c, string name) => $"<b>{rank}</b> {name}  {c.GetComponent<CarData>().Medals}{medal}\n";

            // Giving the bots 5, 4 and 3 medals fixes their order. The player has 0 and appears
            // after the "---" separator as rank 4.
            int m = 5;
            foreach (var bot in cars.Where(c => c != car))
            {
                bot.GetComponent<CarData>().AddMedals(m--);
            }
            var bots = cars.Where(c => c != car).OrderByDescending(c => c.GetComponent<CarData>().Medals).ToArray();
            string top = string.Concat(bots.Select((b, i) => Row(i + 1, b, b.GetComponent<CarData>().UserName)));
            Assert.Equal(top + "---\n" + Row(4, car, "<color=\"green\">Ann</color>"), text.text);

            // Six medals put the player above the bot with 5, and the separator disappears once
            // the player is in the top three.
            car.GetComponent<CarData>().AddMedals(6);
            Assert.StartsWith(Row(1, car, "<color=\"green\">Ann</color>") + Row(2, bots[0], bots[0].GetComponent<CarData>().UserName), text.text);
            Assert.DoesNotContain("---", text.text);
        }
    }
}
