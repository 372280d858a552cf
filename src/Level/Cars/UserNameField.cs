/*
 * Writes the car's user name into Label and colours it from the label's gradient: topLeft for a
 * god car, bottomLeft otherwise.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public class UserNameField : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI Label;

        private void Start()
        {
            var carData = gameObject.GetComponent<CarData>();
            carData.UserNameChangedEvent += OnUserNameChanged;
            OnUserNameChanged(carData.UserName);
        }
        
        private void OnUserNameChanged(string newName)
        {
            Label.text = newName;
            // The colour is recomputed only when the name changes, so a change to IsGod alone
            // leaves it as it was.
            Label.color = gameObject.GetComponent<CarData>().IsGod
                ? Label.colorGradient.topLeft
                : Label.colorGradient.bottomLeft;
        }
    }
}
