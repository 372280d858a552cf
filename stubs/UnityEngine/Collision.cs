// Stand-in for Unity's UnityEngine.Collision and ContactPoint (engine stand-in): built by Host.Collide.
namespace UnityEngine
{
    public struct ContactPoint
    {
        private readonly Vector3 _point;
        private readonly Vector3 _normal;

        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            _point = point;
            _normal = normal;
        }

        public Vector3 point => _point;
        public Vector3 normal => _normal;
    }

    // What the receiver hit: the other object, its collider and (possibly a parent's) rigidbody.
    public class Collision
    {
        private readonly GameObject _other;
        private readonly ContactPoint[] _contacts;

        internal Collision(GameObject other, Vector3 relativeVelocity, ContactPoint contact)
        {
            _other = other;
            this.relativeVelocity = relativeVelocity;
            _contacts = new[] { contact };
        }

        public GameObject gameObject => _other;
        public Rigidbody rigidbody => _other.GetComponentInParent<Rigidbody>();
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts => _contacts;
    }
}
