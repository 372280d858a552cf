using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// Gizmo arrows for the editor: a line with two head strokes.
    /// </summary>
    public static class DrawArrow
    {
        public static void ForGizmo(Vector3 position, Vector3 direction, Color color)
        {
            ForGizmoLine(position, position + direction, color);
        }

        /// <summary>
        /// arrowPosition places the head along the line: 1 at the end, 0.5 in the middle.
        /// arrowHeadAngle is in degrees from the line.
        /// </summary>
        public static void ForGizmoLine(Vector3 from, Vector3 to, Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f, float arrowPosition = 1.0f)
        {
            Gizmos.color = color;
            Gizmos.DrawLine(from, to);

            Vector3 head = from + (to - from) * arrowPosition;
            Quaternion look = Quaternion.LookRotation(to - from);
            Gizmos.DrawLine(head, head + look * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * Vector3.forward * arrowHeadLength);
            Gizmos.DrawLine(head, head + look * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * Vector3.forward * arrowHeadLength);
        }
    }
}
