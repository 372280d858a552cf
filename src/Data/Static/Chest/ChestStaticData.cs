/*
 * Chest configuration holding its price, collection period and item list. After Unity deserializes
 * it, Prepare splits Items into guaranteed rewards (formula "0") and weighted random ones, and the
 * read-only list properties expose the two lists.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static.Chest
{
    [Serializable]
    public class ChestStaticData : BaseStaticData, ISerializationCallbackReceiver
    {
        [Header("Config")]
        public float PeriodForCollect;

        /// <summary>
        /// These lists are filled anew by Prepare on each deserialization.
        /// </summary>
        private readonly List<ChestPartItem> _constantReward = new List<ChestPartItem>();

        private readonly List<ChestPartItem> _randomReward = new List<ChestPartItem>();

        public List<UserItemData> Price = new List<UserItemData>();

        public ChestPartItem[] Items;
        public List<ChestPartItem> ConstantReward => _constantReward;
        public List<ChestPartItem> RandomReward => _randomReward;

        /// <summary>
        /// Both lists are cleared first because each deserialization of the same object calls this
        /// again; without clearing, entries would pile up as duplicates. Each item lands in exactly
        /// one of the two lists.
        /// </summary>
        private void Prepare()
        {
            _constantReward.Clear();
            _randomReward.Clear();
            // Items must be non-null at this point, since the loop has no guard.
            foreach (ChestPartItem item in Items)
            {
                if (item.IsConstantReward)
                {
                    _constantReward.Add(item);
                }
                else
                {
                    _randomReward.Add(item);
                }
            }
        }

        protected override string GetPrefabSubFolderName()
        {
            return "Chests";
        }

        /// <summary>
        /// Nothing to write back: the split lists are derived from Items and are private, so Unity
        /// does not serialize them.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            Prepare();
        }
    }
}
