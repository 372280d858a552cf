/*
 * One row of a shop list. It draws the ChestStaticData that SimpleList assigns to Data and asks
 * ShopManager to buy that chest when the row's Button is clicked. Awake attaches the click
 * listener once and OnDestroy removes it. Both UpdateInternal and OnClick do nothing when Data is
 * not a chest.
 */
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.SimpleList;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.Windows.Shop
{
    public class SoftMoneyShopWindowItem : SimpleListItem
    {
        private Button _button;

        private void Awake()
        {
            // This needs a Button on the same GameObject as this item.
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }

        void OnDestroy()
        {
            _button.onClick.RemoveListener(OnClick);
        }

        public override void UpdateInternal()
        {
            // A row bound to null, or to anything other than a chest, is left as it was.
            ChestStaticData data = Data as ChestStaticData;
            if (data == null)
                return;

            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Name").GetComponent<TextMeshProUGUI>().text = data.Name;
            string amountDesc = data.GetFirstItemDescription();
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Amount").GetComponent<TextMeshProUGUI>().SetText(amountDesc);
            // The shown price comes from ShopManager for this chest, not from the chest's Price
            // entries.
            string priceDesc = GameManager.instance.ShopManager.GetProductStringPrice(data);
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Price").GetComponent<TextMeshProUGUI>().text = priceDesc;
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Icon").GetComponent<Image>().sprite = data.Icon;
        }

        private void OnClick()
        {
            ChestStaticData data = Data as ChestStaticData;
            if (data == null)
                return;

            // ShopManager handles the purchase, and this row does not redraw itself afterwards.
            GameManager.instance.ShopManager.Buy(data);
        }
    }
}
