/*
 * Pickup that adds one medal to the CarData found on the looter or its parents, and reports
 * success only then so the base class can remove it.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Loot {
    public class Medal : Lootable {
        protected override bool OnLooted(GameObject byGameObject) {
            var carData = byGameObject.GetComponentInParent<CarData>();
            if (carData)
            {
                carData.AddMedals(1);
                return true;
            }
            return false;
        }
    }
}
