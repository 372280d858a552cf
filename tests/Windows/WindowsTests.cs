/*
 * Checks the UiManager window stack. Windows open above a shared WindowsShield, one per type, and
 * each close fades its window out over about a second. The shield stays up until the last window's
 * fade ends, and comes back at full alpha if a window opens while it fades. Order, Click and Text
 * come from WindowParts.
 */
using System;
using ru.alvivex.multiplayer_cars.UI;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.UI.Windows.Settings;
using Tests.Support;
using UnityEngine;
using Xunit;
using static Tests.Support.WindowParts;

namespace Tests.Windows
{
    public class WindowsTests : Game
    {
        /// <summary>
        /// Passing true finds the shield even while it is inactive.
        /// </summary>
        private static GameObject Shield => Manager.GetComponentInChildren<WindowsShield>(true).gameObject;

        [Fact]
        public void WindowsStackOverTheShieldOnePerTypeAndTheLastCloseDropsTheShield()
        {
            Start();
            UiManager ui = Manager.Ui;
            GameObject warning = ui.OpenWindow(typeof(WarningWindow));
            warning.GetComponent<WarningWindow>().DescriptionText = "Hello";
            GameObject block = ui.OpenWindow(typeof(BlockWindow));
            Host.Run(3);

            Assert.Equal("Hello", Text(warning, "Description"));
            // With two windows open the shield sits at order 3, level with the warning and below
            // the block at 4.
            Assert.Equal(new[] { 3, 4, 3 }, new[] { Order(warning), Order(block), Order(Shield) });
            Assert.Equal(1, block.GetComponentInChildren<CanvasGroup>().alpha);
            // Opening a second BlockWindow while one is open throws ArgumentException.
            Assert.Throws<ArgumentException>(() => ui.OpenWindow(typeof(BlockWindow)));

            Click(warning, "CloseButton");
            Host.Run(1);
            Assert.False(warning);
            Assert.True(block.activeSelf && Shield.activeSelf);
            // After the warning closes, the shield drops to order 2 and stays under the block.
            Assert.Equal(2, Order(Shield));

            ui.CloseWindow(typeof(BlockWindow));
            // The shield stays active right after the last close and hides only once the fade has
            // run.
            Assert.True(Shield.activeSelf);
            Host.Run(1);
            Assert.False(block);
            Assert.False(Shield.activeSelf);
            AssertNoException();
        }

        [Fact]
        public void AWindowOpenedWhileTheShieldFadesOutKeepsIt()
        {
            Start();
            Manager.Ui.OpenWindow(typeof(WarningWindow));
            Host.Run(1);
            Manager.Ui.CloseWindow(typeof(WarningWindow));
            Host.Step();
            // Reopening one step into the shield's fade-out brings it back to full alpha instead
            // of letting it hide.
            Manager.Ui.OpenWindow(typeof(WarningWindow));
            Host.Run(1);

            Assert.True(Shield.activeSelf);
            Assert.Equal(1, Shield.GetComponentInChildren<CanvasGroup>().alpha);
        }

        [Theory]
        [InlineData("YesButton", 1)]
        [InlineData("NoButton", 0)]
        public void DialogYesRunsItsCallbackAndBothButtonsClose(string button, int calls)
        {
            Start();
            int called = 0;
            GameObject dialog = Manager.Ui.OpenWindow(typeof(DialogWindow));
            dialog.GetComponent<DialogWindow>().YesCallback = () => called++;
            Click(dialog, button);
            // A second tap while the dialog fades out does nothing.
            Click(dialog, button);
            Host.Run(1);

            Assert.Equal(calls, called);
            Assert.False(dialog);
            Assert.False(Shield.activeSelf);
        }

        [Theory]
        [InlineData(typeof(ExperienceWindow))]
        [InlineData(typeof(SettingsWindow))]
        public void ExperienceAndSettingsCloseWithTheirCloseButton(Type type)
        {
            Start();
            GameObject window = Manager.Ui.OpenWindow(type);
            // A second of running lets the window finish opening before its close button is
            // clicked.
            Host.Run(1);
            Click(window, "CloseButton");
            Host.Run(1);

            Assert.False(window);
            Assert.False(Shield.activeSelf);
            AssertNoException();
        }
    }
}
