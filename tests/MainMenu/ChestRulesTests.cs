/*
 * Checks the chest rules directly on ChestsManager, without the menu: the price, the waiting
 * period, weighted draws, nested chests and an empty reward pool. Each test gets a GameManager
 * from Start. Restart reloads it from saved data, so any value that survives Restart was
 * persisted. The try and part counts kept in Dynamic.Chests feed the weight formulas, which is why
 * the tests raise those counts before drawing.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.UI.Windows;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.MainMenu
{
    public class ChestRulesTests : Game
    {
        [Fact]
        public void OpeningTheCarChestTakesThePriceGivesANewCarAndSavesTheCounts()
        {
            GameManager game = Start();
            var user = game.Dynamic.God;
            var chest = game.Static.GameParams.GetAllCarsChestData();
            // 100 starting coins plus 250 makes 350, so the 300 price leaves 50.
            user.SoftMoney += 250;

            // AddChestToUser returns the drawn items, and this chest yields exactly one item.
            var car = Assert.Single(game.ChestsManager.AddChestToUser(chest, user));

            Assert.Equal(ChestPartItemType.Car, car.Type);
            Assert.NotEqual("sedan", car.Ident);
            Assert.Equal(50, user.SoftMoney);
            game = Restart();
            Assert.True(game.Dynamic.God.HasItem(ChestPartItemType.Car, car.Ident));
            Assert.Equal(1, game.Dynamic.Chests.GetChestTries(chest));
            // The part count is keyed by the RandomReward entry whose ident matches the won car.
            Assert.Equal(1, game.Dynamic.Chests.GetChestPartCounts(chest, chest.RandomReward.Find(p => p.Ident == car.Ident)));
        }

        [Fact]
        public void AChestOpensWhenThePriceIsPaidAndItsPeriodHasPassed()
        {
            GameManager game = Start();
            var user = game.Dynamic.God;
            var chests = game.ChestsManager;
            var cars = game.Static.GameParams.GetAllCarsChestData();
            var retention = game.Static.GameParams.GetRetentionChestData();

            // With 100 coins against a 300 price, NeedToOpenChest reports the missing 200 coins.
            // AddChestToUser then returns null, and neither the money nor the tries change.
            Assert.False(chests.CanOpenChest(cars, user));
            var need = Assert.Single(chests.NeedToOpenChest(cars, user));
            Assert.Equal(("Coins", 200), (need.Ident, need.Amount));
            Assert.Null(chests.AddChestToUser(cars, user));
            Assert.Equal(100, user.SoftMoney);
            Assert.Equal(0, game.Dynamic.Chests.GetChestTries(cars));

            // With 300 coins the car chest opens even after a recorded try, so this chest has no
            // waiting period.
            user.SoftMoney += 200;
            game.Dynamic.Chests.IncreaseChest(cars);
            Assert.True(chests.CanOpenChest(cars, user));
            Assert.Empty(chests.NeedToOpenChest(cars, user));

            // The retention chest needs no money and opens until a try is recorded. After that it
            // waits 14400 seconds; the range allows for one second already having passed.
            Assert.True(chests.CanOpenChest(retention, user));
            game.Dynamic.Chests.IncreaseChest(retention);
            Assert.False(chests.CanOpenChest(retention, user));
            Assert.InRange(chests.GetChestRemainTime(retention, user), 14399, 14400);
        }

        // Items are "Type Ident WeightFormula"; every part was drawn goods times, the chest opened tries times.
        [Theory]
        [InlineData("Resource Coins 5;Resource Gems TRIES - 2", 3, 0, "Gems")] // a weight of exactly 1 replaces the others
        [InlineData("Resource Coins 2 - GOODS * 4;Resource Gems 3", 0, 1, "Gems")] // a negative weight never wins
        [InlineData("Car sedan 1;Car nosuchcar 1;Car pickup 1", 0, 0, "pickup")] // owned and unknown cars are left out
        public void TheRandomRewardIsDrawnByWeight(string items, int tries, int goods, string winner)
        {
            GameManager game = Start();
            // Each ';'-separated item is split at its first two spaces into Type, Ident and
            // WeightFormula, so "Resource Gems TRIES - 2" keeps "TRIES - 2" as one formula.
            var chest = JsonUtility.FromJson<ChestStaticData>("{\"Ident\":\"test\",\"Items\":[" + string.Join(",", items.Split(';')
                .Select(i => i.Split(' ', 3)).Select(p => $"{{\"Type\":\"{p[0]}\",\"Ident\":\"{p[1]}\",\"WeightFormula\":\"{p[2]}\"}}")) + "]}");
            for (int i = 0; i < tries; i++)
            {
                game.Dynamic.Chests.IncreaseChest(chest);
            }
            // The Where clause counts each part once or not at all, which gives GOODS a value of 1
            // or 0.
            foreach (var part in chest.RandomReward.Where(_ => goods > 0))
            {
                game.Dynamic.Chests.IncreaseChestPartCount(chest, part);
            }

            // Forty draws make it unlikely that a wrong winner passes by chance. In the first
            // case, 3 tries give Gems a weight of 3 - 2 = 1. In the second case, one good gives
            // Coins a weight of 2 - 4 = -2.
            for (int i = 0; i < 40; i++)
            {
                Assert.Equal(winner, Assert.Single(game.ChestsManager.ExpandChestFull(chest, game.Dynamic.God)).Ident);
            }
        }

        [Fact]
        public void ChestRewardsAreOpenedInTurnAndAmountsSpanTheWholeRange()
        {
            GameManager game = Start();
            // The chest holds a single Chest item, "retention", with an amount of exactly 2, so
            // every draw opens two retention chests in turn.
            var chest = JsonUtility.FromJson<ChestStaticData>(
                "{\"Ident\":\"test\",\"Items\":[{\"Type\":\"Chest\",\"Ident\":\"retention\",\"MinAmount\":2,\"MaxAmount\":2}]}");

            // Four hundred draws make the lowest and highest coin amounts, 20 and 50, both appear.
            var rewards = Enumerable.Range(0, 400).Select(_ => game.ChestsManager.ExpandChestFull(chest, game.Dynamic.God)).ToList();

            Assert.All(rewards, r => Assert.Equal("Coins Experience Coins Experience", string.Join(" ", r.Select(i => i.Ident))));
            var coins = rewards.SelectMany(r => r).Where(i => i.Ident == "Coins").Select(i => i.Amount).ToList();
            Assert.Equal((20, 50), (coins.Min(), coins.Max()));
        }

        [Fact]
        public void WhenNothingCanBeDrawnThePriceIsKeptAndAWarningOpens()
        {
            GameManager game = Start();
            var user = game.Dynamic.God;
            var chest = game.Static.GameParams.GetAllCarsChestData();
            // Once every car is owned, the car chest has nothing left to draw.
            foreach (var car in game.Static.CarsStatic)
            {
                user.AddItemAmount(ChestPartItemType.Car, car.Ident, 1);
            }
            user.SoftMoney += 200;

            // The result is an empty list rather than null, and the price is not taken: 100 + 200
            // stays at 300 with no try counted.
            Assert.Empty(game.ChestsManager.AddChestToUser(chest, user));

            Assert.Equal(300, user.SoftMoney);
            Assert.Equal(0, game.Dynamic.Chests.GetChestTries(chest));
            Assert.Equal("Chests are under maintenance. Try again later.", Object.FindObjectOfType<WarningWindow>().DescriptionText);
        }
    }
}
