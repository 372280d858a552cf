/*
 * Signature for a function that takes any number of doubles and returns one double.
 */
namespace ru.alvivex.multiplayer_cars.Utils
{
    public delegate double ExpressionDelegate(params double[] aParams);
}
