/*
 * Shows the car's medal count in Label. Start subscribes to CarData's change event, then writes
 * the current count once so the label is filled before any change arrives.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public class MedalsCountField : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI Label;

        private void Start()
        {
            var carData = gameObject.GetComponent<CarData>();
            carData.MedalsCountChangedEvent += OnMedalsCountChanged;
            OnMedalsCountChanged(carData.Medals);
        }
        
        private void OnMedalsCountChanged(int medals)
        {
            Label.text = medals.ToString();
        }
    }
}
