/*
 * Pickup that gives the looting car the base speed-up data from the game parameters through
 * BattleCar.AddWeapon. It counts as looted only when a BattleCar is found on the looter or above
 * it.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Loot {
    public class SpeedUpPlatform : Lootable {
        protected override bool OnLooted(GameObject byGameObject) {
            var battleCar = byGameObject.GetComponentInParent<BattleCar>();
            if (battleCar)
            {
                battleCar.AddWeapon(GameManager.instance.Static.GameParams.GetBaseSpeedUpData());
                return true;
            }
            return false;
        }
    }
}
