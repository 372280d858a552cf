/*
 * Checks the soft and hard currency shops against the test store. Each window lists one row per
 * store chest of its currency, with prices taken from StandardPurchasingModule.TestPrices. A row
 * click runs a purchase, approved or refused by TestApprovePurchases, behind a block window, and
 * the result is reported. Restoring purchases fails outside Apple platforms. Text and Part from
 * WindowParts read a window's child parts by name.
 */
using System;
using System.Collections;
using System.Linq;
using ru.alvivex.multiplayer_cars.Managers.Shop;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.UI.Windows.Shop;
using ru.alvivex.multiplayer_cars.Utils.SimpleList;
using Tests.Support;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Tests.Support.WindowParts;

namespace Tests.Windows
{
    public class ShopTests : Game
    {
        /// <summary>
        /// Both shops' rows are found through SoftMoneyShopWindowItem.
        /// </summary>
        private static GameObject[] Rows(GameObject shop) =>
            shop.GetComponentsInChildren<SoftMoneyShopWindowItem>().Select(item => item.gameObject).ToArray();

        [Theory]
        [InlineData(typeof(SoftMoneyShopWindow), "coins_small", "coins_big", "Pile of coins|500 coins|$0.99", "Sack of coins|3000 coins|$4.99")]
        [InlineData(typeof(HardMoneyShopWindow), "gems_small", "gems_big", "Handful of gems|50 gems|$0.99", "Chest of gems|300 gems|$4.99")]
        public void AShopListsOneRowPerStoreChestOfItsCurrency(Type shopType, string small, string big, string first, string second)
        {
            // Prices are set before Start, and each row is joined as name|amount|price for
            // comparison.
            StandardPurchasingModule.TestPrices[small] = "$0.99";
            StandardPurchasingModule.TestPrices[big] = "$4.99";
            Start();
            GameObject shop = Manager.Ui.OpenWindow(shopType);

            string[] rows = Rows(shop).Select(row => Text(row, "Name") + "|" + Text(row, "Amount") + "|" + Text(row, "Price")).ToArray();
            Assert.Equal(new[] { first, second }, rows);

            // A new collection replaces the rows.
            var list = Part(shop, "List").GetComponent<SimpleList>();
            // A new one-element ArrayList keeps only the second chest; after one step exactly one
            // row remains, showing that second chest.
            list.Data = new ArrayList { ((ArrayList)list.Data)[1] };
            Host.Step();
            Assert.Equal(second, Text(Assert.Single(Rows(shop)), "Name") + "|" + Text(Rows(shop)[0], "Amount") + "|" + Text(Rows(shop)[0], "Price"));
            AssertNoException();
        }

        [Theory]
        [InlineData(false, "Purchase failed.", 100, "failed")]
        [InlineData(true, "Purchase completed: you got 3000 coins!", 3100, "completed")]
        public void ARowClickBuysThroughTheStoreAndTellsTheResult(bool approve, string message, int soft, string result)
        {
            // Approval is set before Start. Row 1 is coins_big, worth 3000 coins.
            StandardPurchasingModule.TestApprovePurchases = approve;
            Start();
            GameObject shop = Manager.Ui.OpenWindow(typeof(SoftMoneyShopWindow));
            Rows(shop)[1].GetComponent<Button>().onClick.Invoke();

            GameObject block = Manager.GetComponentInChildren<BlockWindow>().gameObject;
            Assert.Equal("Purchase in progress...", Text(block, "Description"));
            // The purchase resolves within one second, and the block window is then destroyed.
            Host.Run(1);

            Assert.False(block);
            Assert.Equal(message, Text(Manager.GetComponentInChildren<WarningWindow>().gameObject, "Description"));
            // Soft money goes from 100 to 100 + 3000 = 3100 on approval and stays at 100 on
            // failure; analytics logs a started event and then the outcome.
            Assert.Equal(soft, Manager.Dynamic.God.SoftMoney);
            Assert.Contains("Log: GameAnalytics: NewDesignEvent shop:buy:coins_big:started", Host.Log);
            Assert.Contains("Log: GameAnalytics: NewDesignEvent shop:buy:coins_big:" + result, Host.Log);
            AssertNoException();
        }

        [Fact]
        public void RestoringPurchasesOutsideApplePlatformsIsNotSupported()
        {
            Start();
            Manager.ShopManager.GetComponent<MobileIAPManager>().RestorePurchases();

            // The host runs as a Linux player, which the message names as the current platform.
            Assert.Contains("Log: RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Host.Log);
        }
    }
}
