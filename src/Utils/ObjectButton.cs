using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// A button on a scene object: onClick fires when the object's collider is clicked.
    /// </summary>
    public class ObjectButton : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        private void OnMouseUpAsButton()
        {
            onClick.Invoke();
        }
    }
}
