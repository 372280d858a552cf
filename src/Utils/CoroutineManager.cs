/*
 * Singleton host on which static helpers such as AnimationUtils start coroutines.
 */
namespace ru.alvivex.multiplayer_cars.Utils
{
    public class CoroutineManager : SingletonBehaviour<CoroutineManager>
    {
    }
}
