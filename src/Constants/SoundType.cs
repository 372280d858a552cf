/*
 * Lists the sound kinds; ButtonClick, numbered 0, is the only one.
 */
namespace ru.alvivex.multiplayer_cars.Constants
{
    public enum SoundType
    {
        ButtonClick
    }
}
