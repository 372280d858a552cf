// Stand-in for Unity's UnityEngine.AI.NavMesh and NavMeshPath (engine stand-in): the path is the straight line.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] _corners = new Vector3[0];

        public Vector3[] corners => (Vector3[])_corners.Clone();

        internal void SetStraight(Vector3 source, Vector3 target)
        {
            _corners = new[] { source, target };
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Always found: the straight path from source to target.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }
}
