/*
 * Kinds of bot; None comes first, so it is the enum's default value.
 */
namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public enum BotType
    {
        None,
        Pacifist,
        Default
    }
}
