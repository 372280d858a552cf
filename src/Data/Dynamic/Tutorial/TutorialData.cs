/*
 * Stores whether the tutorial is finished as one serialized flag; every assignment to IsComplete
 * raises DataChangedEvent, even one that leaves the value as it was.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Data.Dynamic.Tutorial
{
    [Serializable]
    public class TutorialData
    {
        public readonly UnityEvent DataChangedEvent = new UnityEvent();

        [SerializeField] private bool _isComplete;

        public bool IsComplete
        {
            get { return _isComplete; }
            set
            {
                _isComplete = value;
                DataChangedEvent.Invoke();
            }
        }
    }
}
