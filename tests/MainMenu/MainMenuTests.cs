/*
 * Tests the main menu screen itself: the money and name fields, the window each button opens, the
 * online indicator, starting a game, and chests that the last results asked to show. Listening
 * reads the private Listeners list of a UnityEventBase through reflection. This lets a test catch
 * a screen that subscribes again on every refresh.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.UI.MainMenu;
using ru.alvivex.multiplayer_cars.UI.Windows;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.MainMenu
{
    public class MainMenuTests : MainMenuGame
    {
        [Fact]
        public void TheMenuShowsTheMoneyAndTheNameAndCountsUpAChange()
        {
            EnterMainMenu(() => Manager.Dynamic.God.Name = "Ann");
            var user = Manager.Dynamic.God;
            var name = Find("UserNameInputField").GetComponent<TMP_InputField>();

            // A new player starts with 100 coins and 5 gems.
            Assert.Equal(("100", "5", "Ann"), (Text("SoftMoney.CountField"), Text("HardMoney.CountField"), name.text));
            name.text = "Bob";
            // Editing the name field writes it to the prefs file at once.
            Assert.Contains("Bob", File.ReadAllText(PrefsPath));

            user.SoftMoney += 60;
            user.AddItemAmount(ChestPartItemType.Resource, "Gems", 10);
            // The counters animate the change. Half a second in they lie strictly between the old
            // and new values, and after 1.1 seconds they show 100 + 60 = 160 and 5 + 10 = 15.
            Host.Run(0.5f);
            Assert.InRange(int.Parse(Text("SoftMoney.CountField")), 101, 159);
            Assert.InRange(int.Parse(Text("HardMoney.CountField")), 6, 14);
            Host.Run(0.6f);
            Assert.Equal(("160", "15"), (Text("SoftMoney.CountField"), Text("HardMoney.CountField")));
            AssertNoException();
        }

        // The listeners of the engine stand-in's event whose target is the given script.
        private static int Listening(UnityEventBase unityEvent, object target) =>
            ((List<System.Delegate>)typeof(UnityEventBase).GetField("Listeners", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(unityEvent)).Count(listener => listener.Target == target);

        [Fact]
        public void TypingANameWhileTheChestsWaitLeavesEachChestScreenListeningOnce()
        {
            // A retention chest opened 0 seconds ago keeps both chest screens in their waiting
            // state.
            EnterMainMenu(() => OpenedSecondsAgo(0));
            var name = Find("UserNameInputField").GetComponent<TMP_InputField>();
            var chests = Object.FindObjectsOfType<BaseChestMainMenuManager>();

            // Each letter changes the user data, and the 20 letters at 0.5 seconds each span ten
            // seconds of countdown. Every step requires exactly one subscription per chest screen
            // on both events.
            foreach (char letter in "abcdefghijklmnopqrst")
            {
                name.text += letter;
                Host.Run(0.5f);
                Assert.All(chests, chest => Assert.Equal((1, 1),
                    (Listening(Manager.Dynamic.God.UserDataChangedEvent, chest), Listening(Manager.ChestsManager.onUpdated, chest))));
            }
            Assert.Equal(2, chests.Length);
            Assert.Equal("abcdefghijklmnopqrst", Manager.Dynamic.God.Name);
        }

        [Theory]
        [InlineData("SettingsButton", "SettingsWindow", null)]
        [InlineData("SoftMoney.Button", "SoftMoneyShopWindow", null)]
        [InlineData("HardMoney.Button", "HardMoneyShopWindow", null)]
        [InlineData("PlayMenuButton", "WarningWindow", "Playing with friends is coming soon.")]
        [InlineData("LeaderboardButton", "WarningWindow", "The leaderboard is coming soon.")]
        [InlineData("AchievementButton", "WarningWindow", "Achievements are coming soon.")]
        [InlineData("OnlineButton", "WarningWindow", "You are online: you play with real players.")]
        public void EachButtonOpensItsWindow(string button, string window, string text)
        {
            EnterMainMenu();

            Click(button);

            // Exactly one window other than WindowsShield must be open, and it is matched by its
            // type name.
            var opened = Assert.Single(Manager.Ui.GetComponentsInChildren<BaseWindow>(), w => !(w is WindowsShield));
            Assert.Equal(window, opened.GetType().Name);
            if (text != null)
            {
                Assert.Equal(text, ((BaseInfoWindow)opened).DescriptionText);
            }
        }

        [Fact]
        public void TheOnlineButtonFollowsTheReachability()
        {
            EnterMainMenu();
            Assert.True(Find("OnlineButton.OnlineImage").activeSelf);

            // Host.Step lets the menu notice that the network is gone before the click.
            Application.internetReachability = NetworkReachability.NotReachable;
            Host.Step();
            Click("OnlineButton");

            Assert.Equal((false, true), (Find("OnlineButton.OnlineImage").activeSelf, Find("OnlineButton.OfflineImage").activeSelf));
            Assert.Equal("You are offline: you play with bots.", Object.FindObjectOfType<WarningWindow>().DescriptionText);
        }

        [Fact]
        public void PlayStartsARandomGame()
        {
            EnterMainMenu();

            // Play logs both the start and the completion of a random search within a second.
            Click("PlayButton");
            Host.Run(1);

            Assert.Contains("Log: GameAnalytics: NewDesignEvent battle:search:random:started", Host.Log);
            Assert.Contains("Log: GameAnalytics: NewDesignEvent battle:search:random:completed", Host.Log);
        }

        [Fact]
        public void AChestTheResultsAskedForOpensHalfASecondAfterTheMenuStarts()
        {
            EnterMainMenu(() =>
            {
                // Both flags are set, but only the car chest menu opens, and both flags are
                // cleared afterwards.
                Manager.Dynamic.Temp.ShowAllCarsChestOnMainMenu = Manager.Dynamic.Temp.ShowRetentionChestOnMainMenu = true;
                Manager.Dynamic.God.SoftMoney += 200;
            });
            var temp = Manager.Dynamic.Temp;

            // The chest menu is still closed at 0.4 seconds and open by 0.6 seconds.
            Host.Run(0.4f);
            Assert.False(Find("OpenAllCarsChestMenu").activeSelf);
            Host.Run(0.2f);
            Assert.True(Find("OpenAllCarsChestMenu").activeSelf);
            Assert.False(Find("OpenRetentionChestMenu").activeSelf);
            Assert.False(temp.ShowAllCarsChestOnMainMenu || temp.ShowRetentionChestOnMainMenu);
        }
    }
}
