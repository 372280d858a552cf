/*
 * Mine that explodes only when it touches a car or the ground. It damages and pushes each
 * rigidbody within Radius once, then destroys itself through Finish.
 */
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Level.Cars.Utils;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Bullets
{
    public class Mine: Bullet
    {
        public float Radius = 1.0f;
        public float Force = 10.0f;

        private void OnCollisionEnter(Collision collision)
        {
            // Collisions on other layers are ignored, and the mine stays alive and armed.
            if (collision.gameObject.layer == (int)Data.Static.Layers.Cars ||
                collision.gameObject.layer == (int)Data.Static.Layers.Ground)
            {
                Vector3 position = collision.contacts[0].point;
                Collider[] colliders =
                    Physics.OverlapSphere(position, Radius,
                        Layers.onlyIncluding((int) Data.Static.Layers.Cars, (int) Data.Static.Layers.Ground));

                // A car built from several colliders is damaged and pushed once.
                var hitBodies = new HashSet<Rigidbody>();
                foreach (Collider hit in colliders)
                {
                    var rigidbody = hit.GetComponentInParent<Rigidbody>();
                    // The owner's car is skipped because Damage returns false for it. Force is
                    // applied only to bodies that Damage accepted.
                    if (rigidbody != null && hitBodies.Add(rigidbody) && Damage(rigidbody.gameObject.transform.parent.gameObject))
                        rigidbody.AddExplosionForce(Force, position, Radius, 0f);
                }

                Finish();
            }
        }
    }
}
