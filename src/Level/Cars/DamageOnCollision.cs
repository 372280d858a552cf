/*
 * Applies collision damage to this car's own Health, only on the client that owns it. Init adds a
 * velocity helper and a collider proxy to the child rigidbody and routes the proxy's collision
 * callback into OnCollisionEnter. A hit counts only when the other object is tagged Car, the
 * contact is nearly head-on, and the other body carries at least MinKineticEnergy. After a hit
 * counts, further damage is blocked for TimeBeetwenDamages seconds.
 */
using UnityEngine;
using ru.alvivex.multiplayer_cars.Level.Cars.Server;
using ru.alvivex.multiplayer_cars.Utils;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    [RequireComponent(typeof(Health))]
    public class DamageOnCollision : MonoBehaviour
    {
        private Health _health;
        private PhotonView _photonView;
        public int Damage = 10;
        public float MinKineticEnergy = 1000f;
        public float TimeBeetwenDamages = 1f;
        private ColliderProxy _colliderProxy;
        private Rigidbody _rigidbody;
        private RigidBodyVelocityHelper _rigidbodyVelocityHelper;
        private Collision _lastCollision;
        private float _nextDamageTime;

        private void Awake()
        {
            _health = gameObject.GetComponent<Health>();
            _photonView = gameObject.GetPhotonView();
        }

        private void OnDestroy()
        {
            _colliderProxy.Callback.RemoveListener(OnCollisionEnter);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Cooldown example: with TimeBeetwenDamages 1 and a hit at time 10, no damage is
            // applied until time 11.
            if (_nextDamageTime > Time.time)
            {
                return;
            }
            if (_photonView.isMine && collision.gameObject.CompareTag("Car"))
            {
                _lastCollision = collision;
                // The other car's root is taken as the parent of the rigidbody that was hit, and
                // Health records it as LastDamageBy.
                var otherGameObject = collision.rigidbody.transform.parent.gameObject;
                var otherVelocityHelper =
                    collision.rigidbody.gameObject.GetComponent<RigidBodyVelocityHelper>();
                // Uses PrevVelocity from the other body's own helper, so the other car must have
                // run Init as well.
                var energy =
                    PhysicsUtils.KineticEnergy(collision.rigidbody, otherVelocityHelper.PrevVelocity);
                // The relative velocity must lie within 30 degrees of the first contact's normal.
                if (Vector3.Angle(_lastCollision.relativeVelocity, _lastCollision.contacts[0].normal) < 30
                    && energy >= MinKineticEnergy)
                {
                    MakeDamage(otherGameObject);
                }
            }
        }

        private void MakeDamage(GameObject otherGameObject)
        {
            // This line is reached only when isMine is true, so remote is false and Health applies
            // the damage on this owner.
            _health.Damage(Damage, !_photonView.isMine, otherGameObject);
            _nextDamageTime = Time.time + TimeBeetwenDamages;
        }

        public void Init()
        {
            _rigidbody = gameObject.GetComponentInChildren<Rigidbody>();
            _rigidbodyVelocityHelper = _rigidbody.gameObject.AddComponent<RigidBodyVelocityHelper>();
            _colliderProxy = _rigidbody.gameObject.AddComponent<ColliderProxy>();
            _colliderProxy.Callback.AddListener(OnCollisionEnter);
        }
        

        private void OnDrawGizmos()
        {
            if (_lastCollision != null)
            {
                DrawArrow.ForGizmo(_lastCollision.contacts[0].point, _lastCollision.relativeVelocity, Color.black);
                DrawArrow.ForGizmo(_lastCollision.contacts[0].point, _lastCollision.contacts[0].normal * 10, Color.cyan);
                DrawArrow.ForGizmo(gameObject.transform.position, _rigidbody.velocity, Color.blue);
                DrawArrow.ForGizmo(gameObject.transform.position, _rigidbodyVelocityHelper.PrevVelocity, Color.green);
            }
        }
    }
}
