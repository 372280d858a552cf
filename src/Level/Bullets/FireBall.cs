/*
 * Projectile that explodes on its first collision, damaging and pushing every rigidbody within
 * Radius. While in flight it skims the ground. Each physics step it probes along gravity for
 * ground within Height. When ground is found it turns gravity off and tilts its velocity upward by
 * HeightNormalizeSpeed without changing its speed; otherwise gravity acts as usual. Speed is
 * capped at MaxSpeed in both cases.
 */
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Level.Cars.Utils;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Bullets
{
    public class FireBall : Bullet
    {  
        public float Radius = 10.0f;
        public float Force = 10.0f;
        public float Height = 1.0f;
        public float MaxSpeed = 40.0f;
        public float HeightNormalizeSpeed;

        /// <summary>
        /// One slot is enough because only whether the ray hits matters, and the buffer is reused
        /// every step.
        /// </summary>
        private readonly RaycastHit[] _results = new RaycastHit[1];

        protected Rigidbody Rigidbody;

        private Vector3 _gravityNormilized;
        
        protected new void Awake()
        {
            base.Awake();
            Rigidbody = GetComponent<Rigidbody>();
            _gravityNormilized = Physics.gravity.normalized;
        }

        private void OnCollisionEnter(Collision collision)
        {
            Vector3 position = collision.contacts[0].point;
            Collider[] colliders =
                    Physics.OverlapSphere(position, Radius,
                    Layers.onlyIncluding((int)Data.Static.Layers.Cars, (int)Data.Static.Layers.Ground, (int)Data.Static.Layers.NitroTriggers));

            // A car built from several colliders is damaged and pushed once.
            var hitBodies = new HashSet<Rigidbody>();
            // The set keeps each rigidbody to one pass, even when several of its colliders fall in
            // the sphere.
            foreach (Collider hit in colliders)
            {
                var rigidbody = hit.GetComponentInParent<Rigidbody>();
                // Damage returns false for the owner, so the owner's car is neither hurt nor
                // pushed. Explosion force goes only to bodies that Damage accepted.
                if (rigidbody != null && hitBodies.Add(rigidbody) && Damage(rigidbody.gameObject.transform.parent.gameObject))
                    rigidbody.AddExplosionForce(Force, position, Radius, 0f);
            }
            
            // Finish destroys the fireball, so a collision with anything at all ends it.
            Finish();
        }

        void OnDrawGizmos()
        {
            DrawArrow.ForGizmoLine(gameObject.transform.position, gameObject.transform.position + gameObject.transform.forward * 2, Color.blue);
            // The green and red lines show the ground probe length Height, along local down and
            // along gravity.
            DrawArrow.ForGizmoLine(gameObject.transform.position, gameObject.transform.position + gameObject.transform.up * -1 * Height, Color.green);
            DrawArrow.ForGizmoLine(gameObject.transform.position, gameObject.transform.position + _gravityNormilized * Height, Color.red);
        }

        protected void FixedUpdate()
        {
            bool isGround = Physics.RaycastNonAlloc(transform.position, _gravityNormilized, _results, Height) > 0;
            Vector3 velocity = Rigidbody.velocity;
            float speed = velocity.magnitude;
            bool tooFast = speed > MaxSpeed;

            if (isGround)
            {
                // Example with gravity straight down: normalized gravity y is -1, so y becomes
                // +HeightNormalizeSpeed. Velocity (30,0,0) with 2 gives (30,2,0), which is
                // normalized and scaled back to speed 30, or to MaxSpeed if it was faster.
                velocity.y = -1.0f * _gravityNormilized.y * HeightNormalizeSpeed;
                velocity.Normalize();
                Rigidbody.velocity = velocity * (tooFast ? MaxSpeed : speed);
                Rigidbody.useGravity = false;
            }
            else
            {
                // In the air, a speed over MaxSpeed is scaled down with its direction kept; for
                // example 50 becomes 40 with the default cap.
                if (tooFast)
                {
                    velocity.Normalize();
                    Rigidbody.velocity = velocity * MaxSpeed;
                }
                Rigidbody.useGravity = true;
            }
        }
    }
}
