/*
 * Car configuration with a rarity, whose assets resolve under the Cars subfolder.
 */
using System;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static.Car
{
    [Serializable]
    public class CarStaticData : BaseStaticData
    {
        [Header("RarityType")]
        public RarityType RarityType;

        protected override string GetPrefabSubFolderName()
        {
            return "Cars";
        }

        /// <summary>
        /// Prints the rarity name, a space, then Ident, which gives a readable label in listings.
        /// </summary>
        public override string ToString()
        {
            return RarityType + " " + Ident;
        }
    }
}
