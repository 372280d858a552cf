using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// Shows the frame rate in the top left corner, smoothed over recent frames.
    /// </summary>
    public class FPSDisplay : MonoBehaviour
    {
        private float _deltaTime;

        private void Update()
        {
            _deltaTime += (Time.unscaledDeltaTime - _deltaTime) * 0.1f;
        }

        private void OnGUI()
        {
            if (_deltaTime > 0)
            {
                GUI.Label(new Rect(10, 10, 200, 20), string.Format("{0:0.} fps", 1.0f / _deltaTime));
            }
        }
    }
}
