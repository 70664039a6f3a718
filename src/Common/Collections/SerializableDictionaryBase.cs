/*
 * Keeps a generic Dictionary at runtime and copies it into two parallel key and value arrays that
 * Unity can serialize, rebuilding the dictionary from them after loading. Unity calls
 * OnBeforeSerialize before writing and OnAfterDeserialize after reading; outside that window only
 * the dictionary holds the data. The inner dictionary is created lazily. Members that add entries
 * or hand out its collections create it, while queries against a missing dictionary answer as if
 * it were empty.
 */
using System;
using System.Linq;

using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace CYVANO.Common.Collections
{
    /// <summary>
    /// Empty non-generic base that gives every closed SerializableDictionaryBase one shared type.
    /// </summary>
    public abstract class DrawableDictionary {}

    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : DrawableDictionary, IDictionary<TKey, TValue>, ISerializationCallbackReceiver, IEnumerable
    {
        /// <summary>
        /// Exists only at runtime and may be null until the first write.
        /// </summary>
        [NonSerialized]
        Dictionary<TKey, TValue> _dict;
        /// <summary>
        /// Parallel arrays: the key at index i pairs with the value at index i. They hold data only
        /// between the serialization callbacks.
        /// </summary>
        [SerializeField]
        TKey[] _keys;
        [SerializeField]
        TValue[] _values;

        // save the dictionary to lists
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // An empty or missing dictionary is stored as null arrays, not empty ones.
            if(_dict == null || _dict.Count == 0)
            {
                _keys = null;
                _values = null;
                return;
            }

            int c = _dict.Count;
            _keys = new TKey[c];
            _values = new TValue[c];

            int i = 0;
            // Dictionary enumeration order decides the array order. Both arrays are filled at the
            // same index in one step, so pairs stay aligned.
            var e = _dict.GetEnumerator();
            while (e.MoveNext())
            {
                _keys[i] = e.Current.Key;
                _values[i] = e.Current.Value;
                i++;
            }
        }

        // load dictionary from lists
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // If either array is null, the existing dictionary is left untouched.
            if(_keys != null && _values != null)
            {
                // An existing dictionary is cleared rather than replaced, so Keys or Values
                // collections already handed out keep pointing at it.
                if (_dict == null) _dict = new Dictionary<TKey, TValue>(_keys.Length);
                else _dict.Clear();

                for (var i = 0; i < _keys.Length; i++)
                {
                    // A shorter values array pads the remaining keys with default, and a repeated
                    // key keeps the value from its later index. Example: keys [a, b, c] with
                    // values [1, 2] give {a:1, b:2, c:default}.
                    if (i < _values.Length) _dict[_keys[i]] = _values[i];
                    else _dict[_keys[i]] = default(TValue);
                }
            }

            // The arrays are dropped after loading, leaving the dictionary as the only live copy.
            _keys = null;
            _values = null;
        }

        // implement IDictionary<TKey, TValue>
        public int Count { get { return _dict != null ? _dict.Count : 0; } }
        public void Add(TKey key, TValue value)
        {
            if(_dict == null) _dict = new Dictionary<TKey, TValue>();
            _dict.Add(key, value);
        }
        public bool ContainsKey(TKey key)
        {
            if(_dict == null) return false;
            return _dict.ContainsKey(key);
        }
        /// <summary>
        /// Returns the live key collection of the inner dictionary, creating the dictionary first
        /// so the result is never null.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get
            {
                if(_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Keys;
            }
        }
        public bool Remove(TKey key)
        {
            if(_dict == null) return false;
            return _dict.Remove(key);
        }
        public bool TryGetValue(TKey key, out TValue value)
        {
            if (_dict == null)
            {
                value = default(TValue);
                return false;
            }

            return _dict.TryGetValue(key, out value);
        }
        public ICollection<TValue> Values
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Values;
            }
        }
        public TValue this[TKey key]
        {
            get
            {
                // Unlike TryGetValue and ContainsKey, reading from a never-created dictionary
                // throws, just as Dictionary does for a missing key.
                if(_dict == null) throw new KeyNotFoundException();
                return _dict[key];
            }
            set
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                _dict[key] = value;
            }
        }

        public void Clear()
        {
            if(_dict != null) _dict.Clear();
        }
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            if(_dict == null) _dict = new Dictionary<TKey, TValue>();
            (_dict as ICollection<KeyValuePair<TKey, TValue>>).Add(item);
        }
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            if(_dict == null) return false;
            return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Contains(item);
        }
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if(_dict == null) return;
            (_dict as ICollection<KeyValuePair<TKey, TValue>>).CopyTo(array, arrayIndex);
        }
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if(_dict == null) return false;
            return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Remove(item);
        }
        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly { get { return false; } }
        /// <summary>
        /// Returning the struct enumerator lets foreach on this type use it without boxing. This
        /// overload creates the dictionary if needed; the interface versions below do not.
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            if(_dict == null) _dict = new Dictionary<TKey, TValue>();
            return _dict.GetEnumerator();
        }
        // Explicit interface implementation for IEnumerable.GetEnumerator().
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Without a dictionary, an empty enumerator is returned and no dictionary is
            // allocated.
            if(_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
            return _dict.GetEnumerator();
        }
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            if(_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
            return _dict.GetEnumerator();
        }
    }
}
