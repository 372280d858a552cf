// Stand-in for Unity's UnityEngine.Rect and Bounds (engine stand-in): plain rectangles and axis-aligned boxes.
namespace UnityEngine
{
    public struct Rect
    {
        private float _x;

        /// <summary>
        /// Only x is kept here; Unity's Rect also stores y, width and height.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
            _x = x;
        }

        public float xMin => _x;
    }

    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            _extents = size * 0.5f;
        }

        public Vector3 center => _center;
        public Vector3 extents => _extents;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }
}
