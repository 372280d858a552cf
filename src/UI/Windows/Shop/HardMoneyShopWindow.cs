/*
 * The hard-currency shop window. Init selects, from all static chests, those whose first price
 * entry is of Social type and whose first constant reward is the hard resource. It then gives them
 * to the SimpleList named "List" for display, in ChestsStatic order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.SimpleList;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.Windows.Shop
{
    public class HardMoneyShopWindow : BaseWindow
    {
        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/HardMoneyShopWindow");
        }

        protected override void Init()
        {
            List<ChestStaticData> chests = GameManager.instance.Static.ChestsStatic.ToList().FindAll((data) =>
            {
                // Price.Count is checked before Price[0], so chests without a price are skipped.
                // ConstantReward[0] is read without a check, so a chest that passes the price test
                // must have at least one constant reward.
                return data.Price.Count > 0 && data.Price[0].Type == ChestPartItemType.Social && data.ConstantReward[0].Ident == GameManager.instance.Static.GameParams.HardResourceIdent;
            });
            var list = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "List").GetComponent<SimpleList>();
            list.Data = new ArrayList(chests);
        }
    }
}
