using System.Linq;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Results
{
    public class ReplayTests : Game
    {
        static int Frames => Manager.GifManager.LastGifFrames.Length;

        GameObject Play(out GameObject bot)
        {
            Level.Use();
            Start(Level.Scenes);
            GameObject car = Level.Play("City");
            Host.Run(0.5f);
            bot = Manager.CurrentLevel.LevelCarsManager.GetAllCars().First(c => !c.GetComponent<CarData>().IsGod);
            return car;
        }

        [Fact]
        public void ThePlayersDeathEndsTheClipASecondLaterAndTheResultsWindowPlaysIt()
        {
            GameObject car = Play(out _);
            Assert.NotEqual(0, Frames);

            car.transform.position = new Vector3(0, -11, 0);
            Host.Run(0.9f);
            int before = Frames;
            Host.Run(0.2f);
            Texture[] clip = Manager.GifManager.LastGifFrames;
            Assert.True(clip.Length > before);
            Host.Run(1);
            Assert.Equal(clip, Manager.GifManager.LastGifFrames);

            var window = Object.FindObjectOfType<FinishGameWindow>().transform;
            Assert.Contains(GameObjectUtils.FindDescendentTransform(window, "ReplayImage").GetComponent<RawImage>().texture, clip);
            Assert.True(GameObjectUtils.FindDescendentTransform(window, "ShareReplayPanel").gameObject.activeSelf);
            AssertNoException();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyAKillByThePlayerEndsTheClip(bool byPlayer)
        {
            GameObject car = Play(out GameObject bot);

            bot.GetComponent<Health>().Damage(1000, false, byPlayer ? car : bot);
            Host.Run(1.1f);
            int stopped = Frames;
            Host.Run(1);
            Assert.Equal(byPlayer, Frames == stopped);
            Assert.Equal(byPlayer, Manager.CurrentLevel.LevelReplayManager.HasReplay);
            AssertNoException();
        }
    }
}
