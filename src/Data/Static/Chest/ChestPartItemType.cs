/*
 * Kinds of item a chest part can hold; JSON reads and writes them by name, not by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ru.alvivex.multiplayer_cars.Data.Static.Chest
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ChestPartItemType
    {
        Resource,
        Chest,
        Car,
        Weapon,
        Social
    }
}
