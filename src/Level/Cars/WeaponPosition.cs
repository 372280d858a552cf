/*
 * Spots on a car, the four sides and the top, where a weapon can sit.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public enum WeaponPosition
    {
        Front,
        Rear,
        Left,
        Right,
        Top
    }
}
