/*
 * Registers this car with the current level's LevelCarsManager each time it is enabled and removes
 * it when destroyed. Both steps are skipped when GameManager has no current level.
 */
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public class LevelCar : MonoBehaviour
    {
        private void OnEnable()
        {
            var currentLevel = GameManager.instance.CurrentLevel;
            if (currentLevel)
            {
                currentLevel.LevelCarsManager.AddCar(gameObject);
            }
        }

        private void OnDestroy()
        {
            var currentLevel = GameManager.instance.CurrentLevel;
            if (currentLevel)
            {
                currentLevel.LevelCarsManager.RemoveCar(gameObject);
            }
        }
    }
}
