using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Bullets
{
    /// <summary>
    /// Pushes its owner's car forward by Force as an impulse, then is gone.
    /// </summary>
    public class SpeedUp: Bullet
    {
        public float Force = 8000.0f;

        private void Start()
        {
            Owner.GetComponentInChildren<Rigidbody>().AddForce(Owner.transform.forward * Force, ForceMode.Impulse);
            Finish();
        }
    }
}
