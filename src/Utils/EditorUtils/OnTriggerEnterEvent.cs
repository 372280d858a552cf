/*
 * Forwards this object's trigger-enter contacts to Callback, so listeners added in code receive
 * each entering Collider.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Utils.EditorUtils
{
  public class OnTriggerEnterEvent : UnityEvent<Collider> { }

  public class TriggerProxy: MonoBehaviour
  {
    public readonly OnTriggerEnterEvent Callback = new OnTriggerEnterEvent();

    private void OnTriggerEnter(Collider collider)
    {
      Callback.Invoke(collider);
    }
  }
}
