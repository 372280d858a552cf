/*
 * Signature for a function that takes any number of doubles and returns an array of doubles.
 */
namespace ru.alvivex.multiplayer_cars.Utils
{
    public delegate double[] MultiResultDelegate(params double[] aParams);
}
