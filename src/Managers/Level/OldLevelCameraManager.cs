/*
 * Keeps a camera rig and its orthographic camera framing a set of GameObjects. Each physics step
 * the rig eases toward the average position of the active targets, at an unchanged height, and the
 * camera's orthographic size eases toward the size that fits them all. Position is worked out
 * first, because the size is measured from the desired position in the rig's local space.
 * SetStartPositionAndSize applies both at once without damping, and addTarget swaps the whole
 * target set for a single object.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
    public class OldLevelCameraManager : MonoBehaviour
    {
        public float m_DampTime = 0.2f;                 // Approximate time for the camera to refocus.
        public float m_ScreenEdgeBuffer = 4f;           // Space between the top/bottom most target and the screen edge.
        public float m_MinSize = 6.5f;                  // The smallest orthographic size the camera can be.
        [HideInInspector]
        public GameObject[] m_Targets = new GameObject[0];   // All the targets the camera needs to encompass.
        public Camera m_Camera;                        // Used for referencing the camera.
        public GameObject m_CameraContainer;           // Used for referencing the camera rig.

        /// <summary>
        /// SmoothDamp reads and updates this every call, so it has to persist between frames for
        /// the easing to stay continuous.
        /// </summary>
        private float m_ZoomSpeed;                     // Reference speed for the smooth damping of the orthographic size.
        private Vector3 m_MoveVelocity;                // Reference velocity for the smooth damping of the position.
        /// <summary>
        /// Written only when at least one active target exists; otherwise it keeps its last value,
        /// which is Vector3.zero before the first write.
        /// </summary>
        private Vector3 m_DesiredPosition;             // The position the camera is moving towards.

        /// <summary>
        /// Move has to run before Zoom, because FindRequiredSize measures target offsets from the
        /// m_DesiredPosition that Move has just refreshed.
        /// </summary>
        private void FixedUpdate()
        {
            Move();
            Zoom();
        }

        private void Move()
        {
            // Find the average position of the targets.
            FindAveragePosition();

            // Smoothly transition to that position.
            m_CameraContainer.transform.position = Vector3.SmoothDamp(m_CameraContainer.transform.position, m_DesiredPosition, ref m_MoveVelocity, m_DampTime);
        }

        /// <summary>
        /// Example: active targets at (0,0,0) and (4,0,2) with the rig at y = 10 average to
        /// (2,0,1), and replacing y gives a desired position of (2,10,1).
        /// </summary>
        private void FindAveragePosition()
        {
            // Without targets keep the current desired position.
            if (m_Targets.Length == 0) return;

            // Store the center of all the targets.
            Vector3 averagePos = new Vector3();
            // Counts only the targets actually added, so inactive or missing entries do not drag
            // the average toward the origin.
            int numTargets = 0;
            // The check uses Unity's object truth test, which treats a destroyed GameObject as
            // false as well as a null one.
            for (int i = 0; i < m_Targets.Length; i++)
            {
                // If the target isn't active, go on to the next one.
                if (!m_Targets[i] || !m_Targets[i].activeSelf) continue;

                // Otherwise, add the position of the target to the average position.
                numTargets++;
                // World positions are summed here; the height is overwritten only after dividing.
                averagePos += m_Targets[i].transform.position;
            }

            // Without active targets keep the current desired position.
            if (numTargets == 0) return;

            // Otherwise, calculate the center of all the targets by dividing by the total number.
            averagePos /= numTargets;

            // Mantain the height of camera rig
            averagePos.y = m_CameraContainer.transform.position.y;

            // Keep the same height value.
            m_DesiredPosition = averagePos;
        }

        private void Zoom()
        {
            // Find the required size based on the desired position and smoothly transition to that size.
            var requiredSize = FindRequiredSize();
            // Uses the same damp time as the position, so zoom and movement settle at a similar
            // pace.
            m_Camera.orthographicSize = Mathf.SmoothDamp(m_Camera.orthographicSize, requiredSize, ref m_ZoomSpeed, m_DampTime);
        }

        /// <summary>
        /// The orthographic size is half the visible height, so a horizontal offset is divided by
        /// the aspect ratio to convert it to the height that would show it. With no active targets
        /// the loop adds nothing, so the result is just the buffer raised to m_MinSize.
        /// </summary>
        private float FindRequiredSize()
        {
            // Find the position the camera rig is moving towards in its local space.
            Vector3 desiredLocalPos = m_CameraContainer.transform.InverseTransformPoint(m_DesiredPosition);

            // Start the camera's size calculation at zero.
            float size = 0f;

            // Go through all the targets...
            for (int i = 0; i < m_Targets.Length; i++)
            {
                // If the target isn't active, go on to the next one.
                if(!m_Targets[i] || !m_Targets[i].activeSelf) continue;

                // Otherwise, find the position of the target in the camera's local space.
                Vector3 targetLocalPos = m_CameraContainer.transform.InverseTransformPoint(m_Targets[i].transform.position);

                // Find the position of the target from the desired position of the camera's local space.
                Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

                // Choose the largest out of the current size and the distance of the tank 'up' or 'down' from the camera.
                size = Mathf.Max (size, Mathf.Abs (desiredPosToTarget.y));

                // Choose the largest out of the current size and the calculated size based on the tank being to the left or right of
                // the camera and the ratio of the screen width and height.
                size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / m_Camera.aspect);
            }

            // Add the edge buffer to the size.
            size += m_ScreenEdgeBuffer;

            // Make sure the camera's size isn't below the minimum.
            size = Mathf.Max(size, m_MinSize);

            // Example: with aspect 16/9 (about 1.78) and a target offset of x = 8, y = 2, size is
            // max(2, 8 / 1.78 = 4.5) = 4.5, plus a buffer of 4 gives 8.5, which is above 6.5 and
            // is returned.
            return size;
        }

        /// <summary>
        /// Replaces the array rather than appending, so every earlier target stops being framed.
        /// </summary>
        public void addTarget(GameObject target)
        {
            m_Targets = new[] { target };
        }

        /// <summary>
        /// Sets the position before the size, so the desired position sits at the rig's local
        /// origin while the size is measured. The SmoothDamp velocities are left as they were.
        /// </summary>
        public void SetStartPositionAndSize()
        {
            // Find the desired position.
            FindAveragePosition();

            // Set the camera's position to the desired position without damping.
            m_CameraContainer.transform.position = m_DesiredPosition;

            // Find and set the required size of the camera.
            m_Camera.orthographicSize = FindRequiredSize();
        }
    }
}
