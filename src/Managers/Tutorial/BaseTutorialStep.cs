/*
 * Base tutorial step: Start begins the step, Stop raises CompletedEvent so listeners can move on,
 * and Destroy does nothing.
 */
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
    public class BaseTutorialStep
    {
        public readonly UnityEvent CompletedEvent = new UnityEvent();

        public virtual void Start()
        {
            
        }

        public virtual void Stop()
        {
            CompletedEvent.Invoke();
        }
        
        public void Destroy()
        {
            
        }
    }
}
