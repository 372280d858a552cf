/*
 * Keeps the last login time and the counts of games started, games finished and players killed in
 * private serialized fields, each behind a property whose setter writes the field and then raises
 * DataChangedEvent. An increment such as GamesStarted++ is one read and one write, so it raises
 * the event once. The event fires even when the value is unchanged, and the setters accept any
 * value, negative ones included.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Data.Dynamic.User
{
    /// <summary>
    /// Counters of the user's play; every assignment raises DataChangedEvent.
    /// </summary>
    [Serializable]
    public class UserStatisticsData
    {
        /// <summary>
        /// Readonly, so Unity does not serialize it; only the four private fields are saved.
        /// </summary>
        public readonly UnityEvent DataChangedEvent = new UnityEvent();

        [SerializeField] private uint _lastLoginTime;
        [SerializeField] private int _gamesStarted;
        [SerializeField] private int _gamesFinished;
        [SerializeField] private int _playersKilled;

        /// <summary>
        /// Epoch seconds of the last start of the game.
        /// </summary>
        public uint LastLoginTime
        {
            get { return _lastLoginTime; }
            set
            {
                _lastLoginTime = value;
                DataChangedEvent.Invoke();
            }
        }

        public int GamesStarted
        {
            get { return _gamesStarted; }
            set
            {
                _gamesStarted = value;
                DataChangedEvent.Invoke();
            }
        }

        public int GamesFinished
        {
            get { return _gamesFinished; }
            set
            {
                _gamesFinished = value;
                DataChangedEvent.Invoke();
            }
        }

        public int PlayersKilled
        {
            get { return _playersKilled; }
            set
            {
                _playersKilled = value;
                DataChangedEvent.Invoke();
            }
        }
    }
}
