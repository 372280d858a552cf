/*
 * Tests the free retention chest on the main menu: collecting its coins, the animation that flies
 * them to the money counter, and the countdown until the next chest. OpenedSecondsAgo moves the
 * chest's last opening into the past, and Host.Run advances time so the label can be checked
 * against the 14400-second period.
 */
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.UI.Windows.Shop;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.MainMenu
{
    public class RetentionChestTests : MainMenuGame
    {
        [Fact]
        public void OpeningTheFreeChestFliesItsCoinsToTheCounter()
        {
            EnterMainMenu();
            var user = Manager.Dynamic.God;
            GameObject body = Find("RetentionChest.Body");
            Assert.Equal("Free chest!<br> Click to collect", Text("RetentionChest.Popup.Panel.Text"));

            // The first click opens the chest menu and the second click collects the reward.
            Host.Click(body);
            Host.Run(1);
            Assert.True(Find("OpenRetentionChestMenu").activeSelf);
            Host.Click(body);
            // The award has already been added to the balance, so coins is the amount won.
            int coins = user.SoftMoney - 100;
            var shown = new HashSet<int>();
            int flying = 0;
            // Over 600 frames the counter must stay at 100 for the first 121 steps while coins
            // fly. The loop records every value shown and the largest number of coins in flight at
            // once.
            for (int i = 0; i < 600; i++)
            {
                Host.Step();
                Assert.True(i > 120 || Text("SoftMoney.CountField") == "100");
                shown.Add(int.Parse(Text("SoftMoney.CountField")));
                flying = Mathf.Max(flying, Find("RetentionChest.GoldContainer").transform.childCount);
            }

            Assert.InRange(coins, 20, 50);
            // One flying coin per coin won, and the label prefixes the amount with "+0", so 35
            // reads "+035".
            Assert.Equal((coins, "+0" + coins), (flying, Text("CoinsCountField")));
            Assert.Contains(shown, v => v > 100 && v < user.SoftMoney);
            Assert.Equal(user.SoftMoney.ToString(), Text("SoftMoney.CountField"));
            Assert.Equal(0, Find("RetentionChest.GoldContainer").transform.childCount);
            Assert.False(Find("OpenRetentionChestMenu").activeSelf || Find("RewardRetentionChestMenu").activeSelf);
            Assert.Contains("Log: RateBox: Show", Host.Log);
            // Once collected, the label counts down from just under four hours.
            Assert.Matches(@"^Free chest<br>In 0[34]:\d\d:\d\d$", Text("RetentionChest.Popup.Panel.Text"));
            AssertNoException();
        }

        [Fact]
        public void AfterTheFreeChestOneTapOnTheCoinCounterOpensOneShop()
        {
            EnterMainMenu();
            Host.Click(Find("RetentionChest.Body"));
            Host.Run(1);
            Host.Click(Find("RetentionChest.Body"));
            // Ten seconds let the reward animation finish, after which one tap must open exactly
            // one shop.
            Host.Run(10);

            Click("SoftMoney.Button");

            Assert.Single(Object.FindObjectsOfType<SoftMoneyShopWindow>());
            AssertNoException();
        }

        [Fact]
        public void AWaitingChestCountsDownEverySecondUntilItCanBeCollected()
        {
            // 10800 seconds into a 14400-second period leaves 3600 seconds, so the label reads
            // 01:00:00 or just below.
            EnterMainMenu(() => OpenedSecondsAgo(10800));
            Assert.Matches(@"^Free chest<br>In (01:00:00|00:59:5\d)$", Text("RetentionChest.Popup.Panel.Text"));

            // At 10830 seconds, about 3570 seconds remain, so the label shows 00:59 with 2x or 3x
            // seconds.
            OpenedSecondsAgo(10830);
            Host.Run(1);
            Assert.Matches(@"^Free chest<br>In 00:59:[23]\d$", Text("RetentionChest.Popup.Panel.Text"));
            // A click while waiting opens nothing. Moving to 14400 seconds makes the chest
            // collectable again.
            Host.Click(Find("RetentionChest.Body"));
            OpenedSecondsAgo(14400);
            Host.Run(1);

            Assert.False(Find("OpenRetentionChestMenu").activeSelf);
            Assert.Equal("Free chest!<br> Click to collect", Text("RetentionChest.Popup.Panel.Text"));
        }
    }
}
