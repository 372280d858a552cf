/*
 * Holds a car's player data: medal count, user name, static ident and a god flag. Each setter
 * raises its event only when the new value differs. The protected virtual raisers let subclasses
 * hook every change, and they do nothing when no subscriber is attached.
 */
using ru.alvivex.multiplayer_cars.Utils.Fake;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars {
    public class CarData : MonoBehaviour {
        public delegate void ChangeMedalsCountEventHandler(int medals);
        public delegate void AddMedalsEventHandler(int addedMedals);
        public delegate void UserNameEventHandler(string newName);
        public delegate void StaticIdentEventHandler(string newStaticIdent);
        public event ChangeMedalsCountEventHandler MedalsCountChangedEvent;
        public event AddMedalsEventHandler MedalsAddedEvent;
        public event UserNameEventHandler UserNameChangedEvent;
        public event StaticIdentEventHandler StaticIdentChangedEvent;

        private int _medals = 0;
        private string _userName;
        private string _staticIdent;

        public int Medals
        {
            get { return _medals; }
            set
            {
                if (_medals != value)
                {
                    _medals = value;
                    OnMedalsCountChangedEvent(_medals);
                }
            }
        }

        public bool IsGod { get; set; }


        public string UserName
        {
            get
            {
                // An empty or null name is replaced on first read by a random default nick. The
                // nick is written to the field directly, so no UserNameChangedEvent fires for it.
                if (string.IsNullOrEmpty(_userName))
                {
                    _userName = FakeUserNicks.GetDefaultRandom();
                }
                return _userName;
            }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnUserNameChangedEvent(_userName);
                }
            }
        }

        public string StaticIdent
        {
            get { return _staticIdent; }
            set
            {
                if (_staticIdent != value)
                {
                    _staticIdent = value;
                    OnStaticIdentChangedEvent(_staticIdent);
                }
            }
        }


        public void AddMedals(int count = 1) {
            // Raises both events in order: from 3 medals, AddMedals(2) sends
            // MedalsCountChangedEvent with 5 and then MedalsAddedEvent with 2. AddMedals(0) sends
            // only MedalsAddedEvent with 0, and a negative count lowers the total.
            Medals += count;
            OnMedalsAddedEvent(count);
        }

        protected virtual void OnMedalsCountChangedEvent(int medals) => MedalsCountChangedEvent?.Invoke(medals);
        protected virtual void OnMedalsAddedEvent(int addedMedals) => MedalsAddedEvent?.Invoke(addedMedals);
        protected virtual void OnUserNameChangedEvent(string newName) => UserNameChangedEvent?.Invoke(newName);
        protected virtual void OnStaticIdentChangedEvent(string newStaticIdent) => StaticIdentChangedEvent?.Invoke(newStaticIdent);
    }
}
