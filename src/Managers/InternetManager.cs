/*
 * Tracks whether the device reports any network route and raises InternetAvailableChanged only
 * when that changes.
 */
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class InternetManager : MonoBehaviour, IBaseManager
    {
        public UnityEvent InternetAvailableChanged = new UnityEvent();

        private bool _internetAvailable;
        public bool InternetAvailable {
            get
            {
                return _internetAvailable;
            }
            private set
            {
                if (_internetAvailable == value) return;
                _internetAvailable = value;
                InternetAvailableChanged.Invoke();
            }
        }

        private void Start() {

        }
        /// <summary>
        /// Polled every physics step; the starting value is false, so the first poll that finds a
        /// network route raises the event once.
        /// </summary>
        private void FixedUpdate() {
            InternetAvailable = Application.internetReachability != NetworkReachability.NotReachable;
        }

    }
}
