using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI
{
  public class UIDirectionControl : MonoBehaviour
  {
    public bool m_UseRelativeRotation = true;       // Use relative rotation should be used for this gameobject?

    private Quaternion m_RelativeRotation;          // The local rotation at the start of the scene.

    private void Start()
    {
      // The parent's local rotation is captured once, at Start.
      m_RelativeRotation = transform.parent.localRotation;
    }

    private void Update()
    {
      if (m_UseRelativeRotation) {
        // Sets this as a world rotation, so the object does not turn when its parent turns.
        transform.rotation = m_RelativeRotation;
      }
    }
  }
}
