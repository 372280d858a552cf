/*
 * Stores its data object and, when given a different reference, activates itself and calls
 * UpdateInternal, which subclasses override to redraw.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils.SimpleList
{
  public class SimpleListItem : MonoBehaviour
  {
    protected object Data;

    public virtual void SetData(object value)
    {
      if (Data == value) {
        return;
      }
      Data = value;
      if (!gameObject.GetActive()) {
        gameObject.SetActive(true);
      }

      UpdateInternal();
    }

    public virtual void UpdateInternal()
    {
    }
  }
}
