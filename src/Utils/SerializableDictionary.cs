using System;
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// A dictionary that JsonUtility can keep: the pairs are stored as two lists, key i with value
    /// i, and the lookup is rebuilt from them after loading. Declare a concrete subclass, such as
    /// RarityTypeColorDictionary, for a field.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : ISerializationCallbackReceiver
    {
        [SerializeField] private List<TKey> _keys = new List<TKey>();
        [SerializeField] private List<TValue> _values = new List<TValue>();

        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        /// <summary>
        /// A key that is not stored throws KeyNotFoundException.
        /// </summary>
        public TValue this[TKey key] => _dictionary[key];

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            _dictionary.Clear();
            for (int i = 0; i < _keys.Count; i++)
            {
                _dictionary[_keys[i]] = _values[i];
            }
        }
    }
}
