/*
 * Tests the garage carousel in the main menu. It covers sliding between cars, which buttons and
 * panels each car shows, selecting an owned car, and what a locked car offers. Cars are told apart
 * by the names of their clones, and Shown reads whether a scene object is active.
 */
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.UI.Windows;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.MainMenu
{
    public class GarageTests : MainMenuGame
    {
        private static bool Shown(string path) => Find(path).activeSelf;

        [Fact]
        public void TheGarageSlidesThroughTheCarsAndSelectsAnOwnedOne()
        {
            // Owning muscle as well as the sedan makes the counter read 2 owned out of 4.
            EnterMainMenu(() => Manager.Dynamic.God.AddItemAmount(ChestPartItemType.Car, "muscle", 1));
            Click("CarsButton");
            Host.Run(1);

            Assert.True(Shown("CarsMenu"));
            Assert.Equal("2/4", Text("CarsMenu.CarsCount"));
            Assert.Equal("sedan(Clone)", ShownCarName());
            // On the first car there is no Prev button.
            Assert.Equal((false, true, false), (Shown("PrevCarButton"), Shown("NextCarButton"), Shown("LockPanel")));

            Click("NextCarButton");
            Host.Run(0.5f);
            // Half a second into the slide the car is still moving between -4.9 and -0.1 on x.
            // After 1.1 seconds it rests at the origin and the container holds five children.
            Assert.InRange(ShownCar().position.x, -4.9f, -0.1f);
            Host.Run(0.6f);
            Assert.Equal(("pickup(Clone)", Vector3.zero, 5), (ShownCarName(), ShownCar().position, Find("CarsContainer").transform.childCount));
            Assert.Equal((true, true, false), (Shown("PrevCarButton"), Shown("LockPanel"), Shown("SelectPanel")));
            // Clicks made without waiting still change the shown car. Monster is last, so the Next
            // button hides.
            Click("NextCarButton");
            Click("NextCarButton");
            Assert.Equal(("monster(Clone)", false), (ShownCarName(), Shown("NextCarButton")));
            Click("PrevCarButton");
            Assert.Equal(("muscle(Clone)", true, false), (ShownCarName(), Shown("SelectPanel"), Shown("LockPanel")));

            // Selecting stores the shown car as the current car and closes the garage.
            Click("SelectButton");
            Host.Run(1);

            Assert.Equal("muscle", Manager.Dynamic.God.CurrentCarIdent);
            Assert.False(Shown("CarsMenu"));
            AssertNoException();
        }

        [Fact]
        public void ALockedCarShowsItsRarityLockAndTheUnlockButtonOpensTheCarChest()
        {
            EnterMainMenu();
            Click("CarsButton");
            Click("TuningButton");
            // Tuning answers with a warning only.
            Assert.Equal("Tuning is coming soon.", Object.FindObjectOfType<WarningWindow>().DescriptionText);

            Click("NextCarButton");
            Host.Run(1.1f);
            Assert.True(ShownLock().activeSelf);
            // The second car is locked and every one of its renderers is tinted with the Rare lock
            // color.
            Assert.All(ShownCar().GetComponentsInChildren<Renderer>(),
                r => Assert.Equal(Manager.Static.GameParams.LockColors[RarityType.Rare], r.material.color));
            // Closing returns the carousel to the sedan and hides the lock.
            Click("CloseButton");
            Host.Run(1.1f);
            Assert.Equal(("sedan(Clone)", false), (ShownCarName(), Shown("CarsMenu")));
            Assert.False(ShownLock().activeSelf);

            Click("CarsButton");
            Click("NextCarButton");
            // Unlock closes the garage and tries the car chest; with only 100 coins this ends in
            // the not-enough dialog.
            Click("UnlockButton");
            Host.Run(1.1f);

            Assert.Equal(("sedan(Clone)", false), (ShownCarName(), Shown("CarsMenu")));
            Assert.Equal("Not enough coins. Get more?", Object.FindObjectOfType<DialogWindow>().DescriptionText);
        }
    }
}
