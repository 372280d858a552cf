/*
 * Grants chest rewards: it checks the price and collect cooldown, then builds a reward list from
 * every fixed reward plus one weighted random draw. Random entries are filtered by what the user
 * can still receive. Their weights come from expressions fed with stored try and per-item counts,
 * and nested chest rewards are replaced by their own expansions. AddChestToUser charges the price,
 * adds the items, records the open and raises onUpdated; the counters it reads and writes live in
 * GameManager's dynamic data.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.core.Managers;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class ChestsManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// Raised after each AddChestToUser call the user could pay for, whether items were granted
        /// or the expansion came back empty.
        /// </summary>
        public UnityEvent onUpdated = new UnityEvent();

        /// <summary>
        /// Remaining cooldown is the last update time plus the collect period minus now, clamped at
        /// zero; a stored time of zero or less counts as ready. Example: last 1000, period 3600,
        /// now 2000 gives 2600; at now 5000 it gives 0.
        /// </summary>
        public double GetChestRemainTime(ChestStaticData chest, UserData user)
        {
            double chestLastUpdateTime = GameManager.instance.Dynamic.Chests.GetChestLastUpdateTime(chest);
            if (chestLastUpdateTime > 0) {
                return Math.Max(0, chestLastUpdateTime + chest.PeriodForCollect - TimeUtils.EpochNow);
            }
            return 0;
        }

        public bool CanOpenChest(ChestStaticData chest, UserData user)
        {
            return (user.HasItems(chest.Price) && (chest.PeriodForCollect == 0 || GetChestRemainTime(chest, user) == 0));
        }

        public IList<UserItemData> NeedToOpenChest(ChestStaticData chest, UserData user)
        {
            return user.NeedItems(chest.Price);
        }

        /// <summary>
        /// Returns null when the price cannot be paid; the cooldown is not checked here but in
        /// CanOpenChest.
        /// </summary>
        public List<UserItemData> AddChestToUser(ChestStaticData chest, UserData user)
        {
            if (user.HasItems(chest.Price))
            {
                List<UserItemData> resultItems = ExpandChestFull(chest, user);
                // The price is taken and the open counted only when the expansion produced items;
                // an empty list leaves the user's items untouched and shows the maintenance
                // warning instead.
                if (resultItems.Count > 0)
                {
                    user.RemoveItems(chest.Price);
                    user.AddItems(resultItems);
                    GameManager.instance.Dynamic.Chests.IncreaseChest(chest);
                    GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("chests:" + chest.Ident + ":added"));
                } else {
                    GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("chests:" + chest.Ident + ":limit_reached"));
                    GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<BaseInfoWindow>().DescriptionText = I2.Loc.LocalizationManager.GetTranslation("Chests_maintence");
                }
                onUpdated.Invoke();
                return resultItems;
            }
            return null;
        }

        /// <summary>
        /// ExpandChest records the drawn random item in the stored part counts, so calling this
        /// outside AddChestToUser still changes those counts and the weights of later draws.
        /// </summary>
        public List<UserItemData> ExpandChestFull(ChestStaticData chest, UserData user)
        {
            return ExpandChest(chest, user);
        }

        private List<UserItemData> ExpandChest(ChestStaticData chest, UserData user)
        {
            List<UserItemData> result = new List<UserItemData>();

            foreach (var chestPartItem in chest.ConstantReward)
            {
                AddChestPartItemToResuts(result, chestPartItem);
            }

            // Entries whose expression is exactly 1 go to ones; if any exist, the draw is uniform
            // among them and the other group is ignored.
            List<ChestPartItem> ones = new List<ChestPartItem>();
            List<ChestPartItem> other = new List<ChestPartItem>();
            float totalOnesWeight = 0;
            float totalOtherWeight = 0;

            foreach (var chestPartItem in chest.RandomReward)
            {
                if (!CanOpenChestPart(chestPartItem, user))
                {
                    continue;
                }

                Expression expression = chestPartItem.Expression;
                // Variable weights get TRIES from the chest's stored try count and GOODS from how
                // often this item was drawn from the chest, and only then is the value read.
                if (!chestPartItem.IsConstantWeight) {
                    if (expression.Parameters.ContainsKey("TRIES")) {
                        expression.Parameters["TRIES"].Value = GameManager.instance.Dynamic.Chests.GetChestTries(chest);
                    }
                    if (expression.Parameters.ContainsKey("GOODS")) {
                        expression.Parameters["GOODS"].Value = GameManager.instance.Dynamic.Chests.GetChestPartCounts(chest, chestPartItem);
                    }
                    if (expression.Value == 1) {
                        ones.Add(chestPartItem);
                        totalOnesWeight += (float)expression.Value;
                    } else {
                        other.Add(chestPartItem);
                        // Negative values keep the entry in the list but add nothing to the total
                        // and are skipped when subtracting below.
                        if (expression.Value >= 0) {
                            totalOtherWeight += (float)expression.Value;
                        }
                    }
                } else {
                    other.Add(chestPartItem);
                    totalOtherWeight += (float)expression.Value;
                }
            }

            List<ChestPartItem> workWith = other;
            float totalWeight = totalOtherWeight;
            if (ones.Count > 0) {
                workWith = ones;
                totalWeight = totalOnesWeight;
            }
            float randValue = Random.Range(0.0f, totalWeight);

            // Subtracts each weight from the draw; the first entry that takes it to zero or below
            // wins. Example: weights 2, 3, 5 and a draw of 4.2 give 2.2 then -0.8, so the second
            // entry is picked. An empty list adds nothing.
            foreach (var chestPartItem in workWith)
            {
                Expression expression = chestPartItem.Expression;
                if (expression.Value >= 0) {
                    randValue -= (float)expression.Value;
                }
                if (randValue <= 0)
                {
                    GameManager.instance.Dynamic.Chests.IncreaseChestPartCount(chest, chestPartItem);
                    Debug.Log("Выдано " + chest.Ident + " " + chestPartItem.Ident);
                    AddChestPartItemToResuts(result, chestPartItem);
                    break;
                }
            }

            // Chest entries are replaced by Amount expansions of that chest appended at the end;
            // i-- offsets the removal, which shifts the next entry into slot i. Example: [coins,
            // chest X with Amount 2] becomes [coins, X items, X items]. Sub-results come from
            // ExpandChest, so they hold no chest entries.
            for (var i = 0; i < result.Count; i++) {
                UserItemData result_chest = result[i];
                if (result_chest.Type == ChestPartItemType.Chest) {
                    i--;
                    result.Remove(result_chest);
                    ChestStaticData tempChest = GameManager.instance.Static.GetChestByIdent(result_chest.Ident);
                    int chest_times = result_chest.Amount;
                    while (chest_times-- > 0) {
                        List<UserItemData> sub_result = ExpandChest(tempChest, user);
                        result.AddRange(sub_result);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Cars pass only if the user lacks them and static data has them. A chest passes if any of
        /// its fixed or random parts passes, checked recursively, so a chest holding only owned
        /// cars is skipped. Every other type passes.
        /// </summary>
        private bool CanOpenChestPart(ChestPartItem chestPartItem, UserData user)
        {
            if (chestPartItem.Type == ChestPartItemType.Car)
            {
                if (user.HasItem(chestPartItem.Type, chestPartItem.Ident))
                {
                    return false;
                }
                if (GameManager.instance.Static.GetCarByIdent(chestPartItem.Ident) == null) {
                    return false;
                }
            } else if (chestPartItem.Type == ChestPartItemType.Chest) {
                ChestStaticData chestStaticData = GameManager.instance.Static.GetChestByIdent(chestPartItem.Ident);
                foreach (var chestPartItemSub in chestStaticData.ConstantReward)
                {
                    if (CanOpenChestPart(chestPartItemSub, user)) {
                        return true;
                    }
                }
                foreach (var chestPartItemSub in chestStaticData.RandomReward)
                {
                    if (CanOpenChestPart(chestPartItemSub, user)) {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        private void AddChestPartItemToResuts(List<UserItemData> result, ChestPartItem chestPartItem) {
            UserItemData userItemData = new UserItemData();
            userItemData.Type = chestPartItem.Type;
            userItemData.Ident = chestPartItem.Ident;

            // The integer overload of Random.Range excludes the maximum, so MaxAmount + 1 keeps
            // MaxAmount itself among the results.
            userItemData.Amount = Random.Range(chestPartItem.MinAmount, chestPartItem.MaxAmount + 1);

            result.Add(userItemData);
        }
    }
}
