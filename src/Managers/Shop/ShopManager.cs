/*
 * Runs real-money chest purchases. Awake creates a mobile purchase component, registers every
 * chest whose first price entry is of type Social, and subscribes to the component's outcome
 * events. Buy shows a blocking window and starts the purchase. On completion or failure the
 * blocking window closes and a warning window shows the result. Buy, completion and failure each
 * send an analytics event named shop:buy:<ident>:<stage>.
 */
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Shop
{
    public class ShopManager : MonoBehaviour, IBaseManager
    {
        private BasePurchaseManager _purchase;

        /// <summary>
        /// Forwarded from the purchase component, so listeners can subscribe only after Awake has
        /// created it.
        /// </summary>
        public OnBuyCompletedEvent OnBuyCompleted => _purchase.OnBuyCompleted;
        public OnBuyFailedEvent OnBuyFailed => _purchase.OnBuyFailed;


        private void Awake()
        {
            _purchase = gameObject.AddComponent<MobileIAPManager>();
            // A chest with an empty Price list is skipped, and only chests whose first price entry
            // is Social go to the purchase component.
            List<ChestStaticData> chestsStaticData = GameManager.instance.Static.ChestsStatic.ToList().FindAll(data => data.Price.Count > 0 && data.Price[0].Type == ChestPartItemType.Social);
            _purchase.Init(chestsStaticData);
            _purchase.OnBuyCompleted.AddListener(BuyComplete);
            _purchase.OnBuyFailed.AddListener(BuyFail);
        }

        public void Buy(ChestStaticData product)
        {
            // The blocking window stays open while the store works, and BuyComplete or BuyFail
            // closes it.
            GameManager.instance.Ui.OpenWindow(typeof(BlockWindow)).GetComponent<BlockWindow>().DescriptionText=
                LocalizationManager.GetTranslation("Purchase_process");

            _purchase.Buy(product);
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("shop:buy:" + product.Ident + ":started"));
        }

        private void BuyComplete(ChestStaticData product)
        {
            // The chest is granted to the user before any UI update.
            GameManager.instance.ChestsManager.AddChestToUser(product, GameManager.instance.Dynamic.God);
            GameManager.instance.Ui.CloseWindow(typeof(BlockWindow));
            GameObject inappWindow = GameManager.instance.Ui.OpenWindow(typeof(WarningWindow));
            // Expects at least one guaranteed reward whose Ident names a resource; otherwise First
            // or resource.Name fails here.
            ChestPartItem reward = product.ConstantReward.First();
            ResourceStaticData resource = GameManager.instance.Static.GetResourceByIdent(reward.Ident);
                

            // Amount and name are joined with no space: amount "100" and name "Coins" give
            // "100Coins".
            string message = LocalizationManager.GetTranslation("Purchase_completed").Replace("%reward%",reward.StringAmount+resource.Name);
            inappWindow.GetComponent<BaseInfoWindow>().DescriptionText = message;

            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("shop:buy:" + product.Ident + ":completed"));
        }

        private void BuyFail(ChestStaticData product, string reason)
        {
            GameManager.instance.Ui.CloseWindow(typeof(BlockWindow));
            string message = LocalizationManager.GetTranslation("Purchase_failed");
            // The store's reason text is appended only in debug builds.
            if (Debug.isDebugBuild)
            {
                message += " " + reason;
            }
            GameObject inappWindow = GameManager.instance.Ui.OpenWindow(typeof(WarningWindow));
            inappWindow.GetComponent<BaseInfoWindow>().DescriptionText = message;

            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("shop:buy:" + product.Ident + ":failed"));
        }

        private void TestPurchase()
        {
            ChestStaticData product = GameManager.instance.Static.GetChestByIdent("coins_big");
            _purchase.Buy(product);
        }

        /// <summary>
        /// Возвращает цену предмета в строковом формате(Например "$22.22");
        /// </summary>
        public string GetProductStringPrice(ChestStaticData product)
        {
            // Delegated to the purchase component, which formats the price.
            return _purchase.GetProductStringPrice(product);
        }
    }
}
