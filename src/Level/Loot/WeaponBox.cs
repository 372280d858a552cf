/*
 * Pickup that gives the looter's BattleCar a weapon: the one set through SetCustomWeapon, or else
 * a random wearable weapon drawn at loot time. Without a BattleCar it reports failure and stays in
 * place.
 */
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Loot {
    public class WeaponBox : Lootable {
        /// <summary>
        /// Null until SetCustomWeapon is called; setting it back to null restores the random
        /// choice.
        /// </summary>
        private WeaponStaticData _customWeapon;

        public void SetCustomWeapon(WeaponStaticData weaponStaticData) {
            _customWeapon = weaponStaticData;
        }

        protected override bool OnLooted(GameObject byGameObject) {
            var battleCar = byGameObject.GetComponentInParent<BattleCar>();
            if (battleCar)
            {
                battleCar.AddWeapon(_customWeapon ?? GameManager.instance.Static.GetRandomWearableWeapon());
                return true;
            }
            return false;
        }
    }
}
