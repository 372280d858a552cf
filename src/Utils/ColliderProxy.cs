/*
 * Forwards this object's collisions to a UnityEvent, so components on other objects can react to
 * them by adding listeners.
 */
using UnityEngine;
using UnityEngine.Events;


namespace ru.alvivex.multiplayer_cars.Utils
{
    public class OnCollisionEnterEvent : UnityEvent<Collision>
    {
    }
    
    
    public class ColliderProxy : MonoBehaviour
    {
        public readonly OnCollisionEnterEvent Callback = new OnCollisionEnterEvent();
        
        private void OnCollisionEnter(Collision collision)
        {
            Callback.Invoke(collision);
        }
    }
}
