/*
 * Tests the results window opened when the player's car falls in City. It covers the ad and
 * replay-share bonuses, each granting its chest once per game, and the single next-step button. It
 * also covers Play More starting a new game. Play sets the user's coins, cars and retention chest
 * before the level starts. Finish then adds medals and drops the car until a FinishGameWindow
 * exists. Money is read from God.SoftMoney, and ads and shares are read from Host.Log lines.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.UI.Windows;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Support.WindowParts;

namespace Tests.Results
{
    public class FinishGameWindowTests : Game
    {
        /// <summary>Plays City with that many medals until the player's fall opens the results window.</summary>
        GameObject Finish(int medals)
        {
            GameObject car = Level.PlayerCar();
            car.GetComponent<CarData>().AddMedals(medals);
            car.transform.position = new Vector3(0, -11, 0);
            Level.Until(() => Object.FindObjectOfType<FinishGameWindow>());
            return Object.FindObjectOfType<FinishGameWindow>().gameObject;
        }

        GameObject Play(int medals, int coins = 0, bool allCars = false, bool retentionTaken = false)
        {
            // The callback runs before the level starts, so the added coins, cars and chest are in
            // place when the window picks its buttons.
            PlayCity(() =>
            {
                var user = Manager.Dynamic.God;
                user.SoftMoney += coins;
                // With allCars false the empty array leaves the user's cars unchanged.
                foreach (var car in allCars ? Manager.Static.CarsStatic : new CarStaticData[0])
                {
                    user.AddItemAmount(ChestPartItemType.Car, car.Ident, 1);
                }
                if (retentionTaken)
                {
                    Manager.Dynamic.Chests.IncreaseChest(Manager.Static.GameParams.GetRetentionChestData());
                }
            });
            return Finish(medals);
        }

        /// <summary>Whether an interstitial was shown through to its end before the player left the level.</summary>
        static bool InterstitialFirst()
        {
            int ad = Host.Log.FindIndex(l => l.Contains("UnityAds: video Finished"));
            // FindIndex gives -1 for a missing line; with no completed-play line, ad < -1 fails
            // and the result is false.
            return ad >= 0 && ad < Host.Log.FindIndex(l => l.Contains("battle:play:City:completed"));
        }

        [Fact]
        public void WatchingTheAdGrantsItsChestOnceAndShowsTheResult()
        {
            GameObject window = Play(3);
            var user = Manager.Dynamic.God;
            Assert.Equal("3 medals", Text(window, "GameScoreText"));
            Assert.True(Shown(window, "IncreaseScorePanel"));
            Assert.False(Shown(window, "IncreaseScoreResultPanel"));

            Click(window, "IncreaseScoreButton");
            Host.Run(0.1f);
            // From the starting 100 coins, the ad chest brings the total to 133, and the later
            // video leaves it there.
            Assert.Equal(133, user.SoftMoney);
            Assert.False(Shown(window, "IncreaseScorePanel"));
            Assert.True(Shown(window, "IncreaseScoreResultPanel"));

            // A later rewarded video grants no second chest.
            Manager.AdsManager.ShowVideo();
            Host.Run(0.1f);
            Assert.Equal(133, user.SoftMoney);
            AssertNoException();
        }

        [Fact]
        public void SharingTheReplaySavesItBehindABlockWindowSharesItAndGrantsItsChestOnce()
        {
            GameObject window = Play(0);
            var user = Manager.Dynamic.God;

            Click(window, "ShareReplayButton");
            Assert.NotNull(Object.FindObjectOfType<BlockWindow>());
            Host.Run(0.5f);
            Assert.Null(Object.FindObjectOfType<BlockWindow>());
            string shared = Assert.Single(Host.Log, l => l.Contains("NativeShare: Share") && l.Contains(".gif (image/gif)"));
            // Takes the file path between files= and the trailing .gif (image/gif).
            string path = Regex.Match(shared, @"files=(.*\.gif) \(image/gif\)$").Groups[1].Value;
            using (var gif = SixLabors.ImageSharp.Image.Load(path))
            {
                var gifs = Manager.GifManager;
                // The saved gif must match GifManager's last clip in frame count, width and
                // height.
                Assert.Equal((gifs.LastGifFrames.Length, gifs.GifWidth, gifs.GifHeight), (gif.Frames.Count, gif.Width, gif.Height));
            }
            File.Delete(path);
            // From 100 coins the share chest brings the total to 130; the second share leaves it
            // there.
            Assert.Equal(130, user.SoftMoney);
            Assert.False(Shown(window, "ShareReplayPanel"));
            Assert.True(Shown(window, "ShareReplayResultPanel"));

            // Sharing again grants no second chest.
            Manager.GifManager.SaveAndShareGif();
            Host.Run(0.5f);
            Assert.Equal(130, user.SoftMoney);
            // Removes the file written by the second share.
            File.Delete(Regex.Match(Host.Log.Last(l => l.Contains("NativeShare: Share")), @"files=(.*\.gif) \(image/gif\)$").Groups[1].Value);
            AssertNoException();
        }

        [Theory]
        [InlineData(200, false, false, "AllCarsChestButton")]
        [InlineData(200, true, false, "RetentionChestButton")]
        [InlineData(0, false, false, "RetentionChestButton")]
        [InlineData(0, false, true, "MainMenuButton")]
        public void ExactlyOneNextStepLeadsToTheMainMenu(int coins, bool allCars, bool retentionTaken, string button)
        {
            GameObject window = Play(3, coins, allCars, retentionTaken);
            string[] buttons = { "AllCarsChestButton", "RetentionChestButton", "MainMenuButton", "PlayMoreButton" };
            // For MainMenuButton both the main menu and Play More buttons must show; otherwise
            // only the one named chest button.
            Assert.Equal(button == "MainMenuButton" ? buttons.Skip(2) : new[] { button }, buttons.Where(b => Shown(window, b)));
            Assert.Equal(button != "AllCarsChestButton", Shown(window, "NextCarScorePanel"));
            // The next-car text depends only on whether coins were added before the game.
            Assert.Equal(coins > 0 ? "0 medals" : "197 medals", Text(window, "NextCarScoreText"));

            Click(window, button);
            Level.Until(() => SceneManager.GetActiveScene().name == "MainMenu");
            // Only the main menu button shows an interstitial before leaving; a chest button
            // instead sets the flag for the main menu to show that chest.
            Assert.Equal(button == "MainMenuButton", InterstitialFirst());
            Assert.Equal(button == "AllCarsChestButton", Manager.Dynamic.Temp.ShowAllCarsChestOnMainMenu);
            Assert.Equal(button == "RetentionChestButton", Manager.Dynamic.Temp.ShowRetentionChestOnMainMenu);
            AssertNoException();
        }

        [Fact]
        public void PlayMoreShowsAnInterstitialThenANewGameWhoseBonusesGrantTheirChestsOnceAgain()
        {
            // With the retention chest taken and no coins, the window offers Main Menu and Play
            // More, as in the last theory row.
            GameObject window = Play(0, retentionTaken: true);
            TakeBonuses(window);
            Click(window, "PlayMoreButton");

            window = Finish(0);
            Assert.True(InterstitialFirst());
            TakeBonuses(window);
            // Both bonuses are granted again in the second game, and each game shares once.
            Assert.Equal(220, Manager.Dynamic.God.SoftMoney);
            Assert.Equal(2, Host.Log.Count(l => l.Contains("NativeShare: Share")));
            AssertNoException();
        }

        /// <summary>
        /// The half second covers the share's save and its block window.
        /// </summary>
        static void TakeBonuses(GameObject window)
        {
            Click(window, "IncreaseScoreButton");
            Click(window, "ShareReplayButton");
            Host.Run(0.5f);
        }
    }
}
