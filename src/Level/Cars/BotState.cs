/*
 * Internal set of bot behaviour states, from Default through finding stars or weapons to attacking
 * with or without a weapon.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    enum BotState
    {
        Default,
        FindStar,
        AttackWithoutWeapon,
        FindWeapon,
        AttackWithWeapon

    }
}
