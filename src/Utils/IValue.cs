/*
 * Anything that exposes one double-precision number through a read-only Value property.
 */
using System;

namespace ru.alvivex.multiplayer_cars.Utils
{
    public interface IValue
    {
        Double Value { get; }
    }
}
