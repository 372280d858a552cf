/*
 * Homing version of FireBall. Each physics step without a target, it searches the cars within
 * SeekRadius and locks onto the nearest one that is not the owner. While locked, it turns
 * gradually toward the target and keeps its speed along its facing. FireBall's ground skimming and
 * speed cap then run on top. A target is kept until it is destroyed, and the explosion on contact
 * comes from FireBall.
 */
using ru.alvivex.multiplayer_cars.Level.Cars.Utils;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Bullets
{
    public class Rocket : FireBall
    {
        public float SeekRadius = 15;
        public float SteerSpeed = 1.5f;

        private Collider[] _tempColliders;
        private GameObject _target;

        new void Awake()
        {
            base.Awake();
            // Room for several colliders per player's car, the owner's own among them.
            _tempColliders = new Collider[GameManager.instance.Static.GameParams.MaxRoomPlayers * 16];
        }

        protected new void FixedUpdate()
        {
            // Unity's null check also treats a destroyed target as missing, which restarts the
            // search.
            if (!_target)
            {
                // Colliders beyond the buffer size are not returned.
                int size = Physics.OverlapSphereNonAlloc(transform.position, SeekRadius, _tempColliders, Layers.onlyIncluding((int) Data.Static.Layers.Cars));
                if (size > 0)
                {
                    float min = float.MaxValue;
                    for (int i = 0; i < size; i++)
                    {
                        Collider hit = _tempColliders[i];
                        if (hit.transform.parent)
                        {
                            var rigidbody = hit.GetComponentInParent<Rigidbody>();
                            if (rigidbody != null)
                            {
                                // The car is the parent of the collider's rigidbody. Distances are
                                // compared as squared magnitudes, which is enough to find the
                                // nearest.
                                GameObject car = rigidbody.transform.parent.gameObject;
                                if (car != Owner)
                                {
                                    float distance = (transform.position - car.transform.position).sqrMagnitude;
                                    if (distance < min)
                                    {
                                        min = distance;
                                        _target = car;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (_target)
            {
                Vector3 direction = _target.transform.position - transform.position;
                // Each step covers the fraction fixedDeltaTime * SteerSpeed of the remaining turn,
                // for example 0.02 * 1.5 = 0.03, so the turn slows as the rocket nears its aim.
                Rigidbody.rotation = Quaternion.Lerp(Rigidbody.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * SteerSpeed);
                // Only the direction changes here; the speed magnitude is kept.
                Rigidbody.velocity = transform.forward * Rigidbody.velocity.magnitude;
            }

            // Runs after steering so the ground skim and MaxSpeed cap act on the steered velocity.
            base.FixedUpdate();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(gameObject.transform.position, SeekRadius);
        }
    }
}
