using System;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;

namespace ru.alvivex.multiplayer_cars.Data.Dynamic.User
{
    /// <summary>
    /// An amount of one item, such as a car, a resource or a chest: something the user holds, a
    /// reward drawn from a chest, or an entry of a chest's price.
    /// </summary>
    [Serializable]
    public class UserItemData
    {
        public ChestPartItemType Type;
        public string Ident;
        public int Amount;

        public string StringAmount => Amount.ToString();
    }
}
