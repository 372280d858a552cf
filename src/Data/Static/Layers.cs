namespace ru.alvivex.multiplayer_cars.Data.Static
{
    /// <summary>
    /// Physics layer numbers. The code also uses 10 (the player's own car), 12 (weapon boxes),
    /// 13 (medals), 19 (smoke) and 31 (particles) as plain numbers.
    /// </summary>
    public enum Layers
    {
        Ground = 8,
        Cars = 9,
        NitroTriggers = 11
    }
}
