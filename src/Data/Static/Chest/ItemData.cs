/*
 * Identifies a reward by type and Ident, with a minimum and maximum amount that both default to 1.
 */
using System;

namespace ru.alvivex.multiplayer_cars.Data.Static.Chest
{
    [Serializable]
    public class ItemData
    {
        public ChestPartItemType Type;
        public string Ident;
        public int MinAmount = 1;
        public int MaxAmount = 1;
    }
}
