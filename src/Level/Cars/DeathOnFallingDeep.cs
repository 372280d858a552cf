/*
 * Kills the car once it drops below DeathLine by setting Health to zero on every physics step.
 * Health raises its events only when the stored value actually changes.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    [RequireComponent(typeof(Health))]
    public class DeathOnFallingDeep : MonoBehaviour
    {
        private Health _health;

        public float DeathLine;

        private void Awake()
        {
            _health = gameObject.GetComponent<Health>();
        }

        private void FixedUpdate()
        {
            if (gameObject.transform.position.y < DeathLine)
            {
                _health.CurrentHealth = 0;
            }
        }
    }
}
