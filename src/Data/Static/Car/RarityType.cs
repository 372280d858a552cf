/*
 * Lists car rarity tiers; JSON stores each value by its name through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ru.alvivex.multiplayer_cars.Data.Static.Car
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RarityType
    {
        Common,
        Epic,
        Rare,
        Legendary
    }
}
