/*
 * The soft-currency shop window. Init keeps the static chests whose first price entry is of Social
 * type and whose first constant reward is the soft resource, and binds them to the SimpleList
 * named "List".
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
    public class SoftMoneyShopWindow : BaseWindow
    {
        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/SoftMoneyShopWindow");
        }

        protected override void Init()
        {
            List<ChestStaticData> chests = GameManager.instance.Static.ChestsStatic.ToList().FindAll((data) =>
            {
                // This is the same filter as the hard-currency shop except for the resource ident;
                // FindAll keeps the ChestsStatic order.
                return data.Price.Count > 0 && data.Price[0].Type == ChestPartItemType.Social && data.ConstantReward[0].Ident == GameManager.instance.Static.GameParams.SoftResourceIdent;
            });
            var list = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "List").GetComponent<SimpleList>();
            list.Data = new ArrayList(chests);
        }
    }
}
