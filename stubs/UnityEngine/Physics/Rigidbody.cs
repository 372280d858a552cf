// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode (engine stand-in): keeps velocity; forces change it.
// There is no simulation: the body does not move by its velocity and gravity does not pull it.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        private Vector3 _velocity;
        private float _mass = 1f;
        private Vector3 _centerOfMass;
        private bool _isKinematic;

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public Vector3 angularVelocity { get; set; }

        public float mass
        {
            get { return _mass; }
            set { _mass = Mathf.Max(value, 1e-7f); }
        }

        public Vector3 centerOfMass
        {
            get { return _centerOfMass; }
            set { _centerOfMass = value; }
        }

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public bool useGravity { get; set; } = true;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        // Force and Acceleration act over one physics step; Impulse at once. Mass
        // divides Force and Impulse. A kinematic body ignores forces.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (_isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    _velocity += force * (Time.fixedDeltaTime / _mass);
                    break;
                case ForceMode.Acceleration:
                    _velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    _velocity += force / _mass;
                    break;
            }
        }

        // Only the linear part: the body does not spin.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
        }

        // Pushes away from the explosion (lowered by upwardsModifier), fading linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 centre = transform.TransformPoint(_centerOfMass);
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 offset = centre - from;
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = distance > 1e-6f ? offset / distance : Vector3.up;
            AddForce(direction * (explosionForce * falloff), mode);
        }
    }
}
