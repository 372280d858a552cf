/*
 * Bullet kind that adds nothing to the base Bullet behaviour.
 */
namespace ru.alvivex.multiplayer_cars.Level.Bullets
{
    public class Shield: Bullet
    {
    }
}
