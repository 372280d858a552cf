using UnityEngine;
using UnityEngine.EventSystems;

namespace ru.alvivex.multiplayer_cars.UI
{
    /// <summary>
    /// A press reads PressedDown for the frame it happens in and Held after; a release reads
    /// Released for its frame and None after. LateUpdate moves the state on at the frame's end.
    /// </summary>
    public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public ButtonState CurrentState { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            CurrentState = ButtonState.PressedDown;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CurrentState = ButtonState.Released;
        }

        private void LateUpdate()
        {
            if (CurrentState == ButtonState.PressedDown)
            {
                CurrentState = ButtonState.Held;
            }
            else if (CurrentState == ButtonState.Released)
            {
                CurrentState = ButtonState.None;
            }
        }
    }
}
