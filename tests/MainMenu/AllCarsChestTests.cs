/*
 * Drives the main menu through the car chest by clicking scene objects found by dotted path and
 * advancing simulated time with Host.Run. One test pays for the chest and follows the unlock
 * animation in the garage. The other leaves the player short of the price and checks that the menu
 * offers the money shop instead. Each test passes EnterMainMenu a callback that changes the player
 * or chest data the menu then shows.
 */
using System.Linq;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.UI.Windows.Shop;
using ru.alvivex.multiplayer_cars.Utils;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.MainMenu
{
    public class AllCarsChestTests : MainMenuGame
    {
        [Fact]
        public void OpeningTheCarChestUnlocksANewCarInTheGarage()
        {
            // The player starts with 100 coins and the chest costs 300, so adding 200 makes it
            // exactly affordable and leaves a balance of 0 after opening.
            EnterMainMenu(() => Manager.Dynamic.God.SoftMoney += 200);
            var user = Manager.Dynamic.God;
            // When the chest is affordable, the tween on the chest body's container is enabled.
            Assert.True(Find("AllCarsChest.Body.Container").GetComponent<DOTweenVisualManager>().enabled);

            Host.Click(Find("AllCarsChest.Body"));
            Host.Run(1);
            Click("OpenAllCarsChestMenu.GetChestRewardButton");
            Host.Run(0.1f);

            // Single fails unless exactly one owned car other than the starting sedan exists, so
            // the chest gave exactly one new car.
            var car = Manager.Static.CarsStatic.Single(c => c.Ident != "sedan" && user.HasItem(ChestPartItemType.Car, c.Ident));
            Assert.Equal(0, user.SoftMoney);
            // The garage opens straight on the won car, with its scroll panel hidden.
            Assert.Equal((car.Ident + "(Clone)", true, false), (ShownCarName(), Find("CarsMenu").activeSelf, Find("CarsMenu.ScrollPanel").activeSelf));
            GameObject carLock = ShownLock();
            Assert.True(carLock.activeSelf);
            // After 3.5 seconds the lock has been handed to physics: it is no longer kinematic, it
            // is moving, and every renderer of the car is fully transparent.
            Host.Run(3.5f);
            Assert.False(carLock.GetComponent<Rigidbody>().isKinematic);
            Assert.NotEqual(Vector3.zero, carLock.GetComponent<Rigidbody>().velocity);
            Assert.All(ShownCar().GetComponentsInChildren<Renderer>(), r => Assert.Equal(0, r.material.color.a));
            // A further 1.5 seconds later the car container has turned, and the rate box has been
            // logged.
            Host.Run(1.5f);
            Assert.NotEqual(Quaternion.identity, ShownCar().FindDescendentTransformByPath("CarContainer").localRotation);
            Assert.Contains("Log: RateBox: Show", Host.Log);
            AssertNoException();
        }

        [Theory]
        [InlineData("Coins", "Car chest<br>Price: 300 coins", "Not enough coins. Get more?")]
        [InlineData("Gems", "Car chest<br>Price: 300 gems", "Not enough gems. Get more?")]
        public void WithoutTheMoneyTheCarChestOffersTheCoinShop(string price, string label, string text)
        {
            // Setting the first price entry's ident runs the same flow once for coins and once for
            // gems, and the popup label follows it.
            EnterMainMenu(() => Manager.Static.GameParams.GetAllCarsChestData().Price[0].Ident = price);
            Assert.Equal(label, Text("AllCarsChest.Popup.Panel.Text"));

            Host.Click(Find("AllCarsChest.Body"));
            var dialog = Object.FindObjectOfType<DialogWindow>();
            Assert.Equal(text, dialog.DescriptionText);
            // Answering yes opens the shop while leaving the 100 coins and the single car
            // untouched, and the chest menu is never opened.
            WindowParts.Click(dialog.gameObject, "YesButton");

            Assert.NotNull(Object.FindObjectOfType<SoftMoneyShopWindow>());
            Assert.Equal((100, 1), (Manager.Dynamic.God.SoftMoney, Manager.Dynamic.God.GetCarsCount()));
            Assert.False(Find("OpenAllCarsChestMenu").activeSelf);
        }
    }
}
