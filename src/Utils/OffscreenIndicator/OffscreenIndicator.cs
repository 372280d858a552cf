/*
 * Keeps this object at the owner's position and turned toward the target. It updates on every
 * physics step, and also at once whenever either one is assigned. While the owner or target is
 * null, that part is left unchanged.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils.OffscreenIndicator
{
  public class OffscreenIndicator : MonoBehaviour
  {
    private GameObject _owner;
    private GameObject _target;

    public GameObject Owner
    {
      get { return _owner; }
      set
      {
        _owner = value;
        FixedUpdate();
      }
    }

    public GameObject Target
    {
      get { return _target; }
      set
      {
        _target = value;
        FixedUpdate();
      }
    }

    private void FixedUpdate()
    {
      if (Owner != null) {
        transform.position = Owner.transform.position;
      }

      if (Target != null) {
        transform.LookAt(Target.transform);
      }
    }
  }
}
