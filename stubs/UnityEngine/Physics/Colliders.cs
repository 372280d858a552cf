// Stand-in for Unity's UnityEngine.Collider, BoxCollider, SphereCollider and WheelCollider (engine stand-in):
// shapes with world bounds for Physics.OverlapSphere; a wheel keeps the torques and steer angle it is given.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // The rigidbody that carries it: on its own object or a parent.
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The world-space axis-aligned box around the shape.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // Whether Physics queries see it (Unity's wheels are not solid shapes).
        internal virtual bool IsQueryShape => true;

        internal static Bounds Around(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 min = Vector3.one * float.MaxValue;
            Vector3 max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    localSize.x * ((i & 1) == 0 ? -0.5f : 0.5f),
                    localSize.y * ((i & 2) == 0 ? -0.5f : 0.5f),
                    localSize.z * ((i & 4) == 0 ? -0.5f : 0.5f));
                Vector3 p = t.TransformPoint(localCenter + corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 _center;
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        public override Bounds bounds => Around(transform, _center, _size);
    }

    public class SphereCollider : Collider
    {
        private Vector3 _center;
        private float _radius = 0.5f;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = _radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(_center), Vector3.one * (2f * r));
            }
        }
    }

    public class WheelCollider : Collider
    {
        private float _radius = 0.5f;
        private float _steerAngle;

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        public float motorTorque { get; set; }

        public float brakeTorque { get; set; }

        public float steerAngle
        {
            get { return _steerAngle; }
            set { _steerAngle = value; }
        }

        internal override bool IsQueryShape => false;

        // The wheel at rest at the collider's place, turned by the steer angle (no suspension, no spin).
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, _steerAngle, 0f);
        }
    }
}
