/*
 * A pair of dictionaries kept in step: every Add, set or Remove updates both the key-to-value and
 * value-to-key maps. Lookups in either direction fall back to the default through TryGetValue
 * instead of throwing. Enumeration walks the key-to-value side only.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quaratia.Linq.Collections
{
    /// <summary>
    /// Maps keys to values and values back to keys. Lookups of a missing key or value give the
    /// default.
    /// </summary>
    public class TwoWayDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private readonly Dictionary<K, V> _KeyToValue = new Dictionary<K, V>();
        private readonly Dictionary<V, K> _ValueToKey = new Dictionary<V, K>();

        public V this[K key]
        {
            get
            {
                V value;
                _KeyToValue.TryGetValue(key, out value);
                return value;
            }
            set
            {
                // Removing first lets the setter replace an existing key's value. It also drops
                // the old value's reverse entry, so a key set to a new value no longer resolves
                // from its old one.
                Remove(key);
                Add(key, value);
            }
        }

        public void Add(K key, V value)
        {
            // A duplicate key throws here, before the reverse map is touched.
            _KeyToValue.Add(key, value);
            // The reverse side overwrites. If two keys share a value, GetKeyFromValue returns the
            // key added last.
            _ValueToKey[value] = key;
        }

        public bool ContainsKey(K key)
        {
            return _KeyToValue.ContainsKey(key);
        }

        /// <summary>
        /// A value not present gives default(K).
        /// </summary>
        public K GetKeyFromValue(V value)
        {
            K key;
            _ValueToKey.TryGetValue(value, out key);
            return key;
        }

        public bool Remove(K key)
        {
            V value;
            if (!_KeyToValue.TryGetValue(key, out value))
            {
                return false;
            }
            _KeyToValue.Remove(key);
            _ValueToKey.Remove(value);
            return true;
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return _KeyToValue.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
