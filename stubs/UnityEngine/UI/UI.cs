// Stand-in for Unity's UnityEngine.UI (Graphic, Image, RawImage, Button, Slider) (engine stand-in): UI
// components that keep their state and draw nothing. A click is `button.onClick.Invoke()`.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // The value stays within 0..maxValue, as Unity's slider keeps it within its range.
    public class Slider : MonoBehaviour
    {
        private float _value;
        private float _maxValue = 1f;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, 0f, _maxValue); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                _value = Mathf.Clamp(_value, 0f, _maxValue);
            }
        }
    }
}
