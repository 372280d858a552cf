/*
 * Tests the game's start. Every manager component must exist, and the static data must hold the
 * entries the game looks up. A first start gives the starting car, 100 soft and 5 hard money and
 * logs a registration event. A restart reads the saved user back instead.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    public class StartTests : Game
    {
        [Fact]
        public void TheStartBringsUpEveryManagerAndTheStaticData()
        {
            GameManager game = Start();

            // Each manager is a Unity object, so && uses its bool conversion, which is false for a
            // missing or destroyed one.
            Assert.True(game.Analytics && game.Scenes && game.Ui && game.Sound && game.GameServer && game.Server
                && game.AdsManager && game.ChestsManager && game.ShopManager && game.GifManager && game.Performance
                && game.Tutorial && game.SlowMotion && game.Internet);
            var gameParams = game.Static.GameParams;
            Assert.NotNull(game.Static.GetCarByIdent(gameParams.FirstCarIdent));
            Assert.NotNull(gameParams.GetAdsRewardChestData());
            Assert.NotNull(gameParams.GetShareRewardChestData());
            Assert.NotNull(gameParams.GetMedalResourceData());
            Assert.NotNull(gameParams.GetSoftResourceData());
            Assert.NotNull(gameParams.GetHardResourceData());
            Assert.NotNull(gameParams.GetExperienceResourceData());
            Assert.NotNull(gameParams.GetRetentionChestData());
            Assert.NotNull(gameParams.GetAllCarsChestData());
            Assert.NotNull(gameParams.GetBaseSpeedUpData());
            // Every weapon that shoots bullets must name its bullet data.
            Assert.All(game.Static.WeaponsStatic.Where(w => w.BulletsCount > 0), w => Assert.NotNull(w.BulletStaticData));
            AssertNoException();
        }

        [Fact]
        public void AFirstStartGivesTheGiftAndASecondReadsItBack()
        {
            GameManager game = Start();
            var user = game.Dynamic.God;
            string firstCar = game.Static.GameParams.FirstCarIdent;

            Assert.Equal(firstCar, user.CurrentCarIdent);
            Assert.True(user.HasItem(ChestPartItemType.Car, firstCar));
            Assert.Equal(100, user.SoftMoney);
            Assert.Equal(5, user.HardMoney);
            Assert.Contains(Host.Log, l => l.Contains("fb_mobile_complete_registration"));

            // The 7 extra coins must survive the restart. 107 afterwards shows the saved user was
            // read back rather than gifted again, and the registration line must not be logged.
            user.SoftMoney += 7;
            game = Restart();
            user = game.Dynamic.God;

            Assert.Equal(firstCar, user.CurrentCarIdent);
            Assert.Equal(107, user.SoftMoney);
            Assert.Equal(5, user.HardMoney);
            Assert.Equal(1, user.GetCarsCount());
            Assert.DoesNotContain(Host.Log, l => l.Contains("fb_mobile_complete_registration"));
        }
    }
}
