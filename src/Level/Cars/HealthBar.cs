/*
 * Shows Health on a slider and tints the fill between ZeroHealthColor and FullHealthColor by the
 * health fraction. It needs Health on the same object and listens from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public class HealthBar : MonoBehaviour
    {
        public Color FullHealthColor = Color.green;
        public Color ZeroHealthColor = Color.red;
        public Slider Slider;
        public Image FillImage;
        
        private Health _health;

        private void Awake()
        {
            _health = gameObject.GetComponent<Health>();
            _health.OnHealthChanged.AddListener(OnHealthChanged);
        }

        private void OnDestroy()
        {
            _health.OnHealthChanged.RemoveListener(OnHealthChanged);
        }

        private void OnHealthChanged(int health)
        {
            Slider.value = health;
            // At 50 of 100 the factor is 0.5, half way between the two colours.
            FillImage.color = Color.Lerp(ZeroHealthColor, FullHealthColor, (float) health / _health.MaxHealth);
        }

        private void OnEnable()
        {
            Slider.maxValue = _health.MaxHealth;
            // Every enable resets the bar to full rather than to the current health.
            OnHealthChanged(_health.MaxHealth);
        }
    }
}
