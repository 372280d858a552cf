/*
 * Tests the replay clip kept by GifManager. After the player's fall, recording goes on for about a
 * second and then stops, and the results window shows frames from that clip. A bot's death ends
 * the clip only when the player is the killer.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.UI.Windows;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Results
{
    public class ReplayTests : Game
    {
        static int Frames => Manager.GifManager.LastGifFrames.Length;

        [Fact]
        public void ThePlayersDeathEndsTheClipASecondLaterAndTheResultsWindowPlaysIt()
        {
            GameObject car = PlayCity(out _);
            Assert.NotEqual(0, Frames);

            car.transform.position = new Vector3(0, -11, 0);
            // Frames still grow between 0.9 and 1.1 s after the fall, then stay fixed for the next
            // second.
            Host.Run(0.9f);
            int before = Frames;
            Host.Run(0.2f);
            Texture[] clip = Manager.GifManager.LastGifFrames;
            Assert.True(clip.Length > before);
            Host.Run(1);
            Assert.Equal(clip, Manager.GifManager.LastGifFrames);

            var window = Object.FindObjectOfType<FinishGameWindow>().gameObject;
            Assert.Contains(WindowParts.Part(window, "ReplayImage").GetComponent<RawImage>().texture, clip);
            Assert.True(WindowParts.Shown(window, "ShareReplayPanel"));
            AssertNoException();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyAKillByThePlayerEndsTheClip(bool byPlayer)
        {
            GameObject car = PlayCity(out GameObject bot);

            bot.GetComponent<Health>().Damage(1000, false, byPlayer ? car : bot);
            Host.Run(1.1f);
            int stopped = Frames;
            Host.Run(1);
            // The count read after 1.1 s stays unchanged a second later only for a player kill,
            // and only then does the level report a replay.
            Assert.Equal(byPlayer, Frames == stopped);
            Assert.Equal(byPlayer, Manager.CurrentLevel.LevelReplayManager.HasReplay);
            AssertNoException();
        }
    }
}
