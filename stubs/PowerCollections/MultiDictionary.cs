// Stand-in for the PowerCollections library (Wintellect.PowerCollections), with only the members the project calls.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// A dictionary that maps each key to a list of values. The same value may be added to a key
    /// more than once, and each Add stores another copy.
    /// </summary>
    public class MultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> _Values = new Dictionary<TKey, List<TValue>>();

        /// <summary>The values stored under key, in the order added; empty when the key has none.</summary>
        public IEnumerable<TValue> this[TKey key]
        {
            get
            {
                List<TValue> values;
                if (_Values.TryGetValue(key, out values))
                {
                    return values;
                }
                return new TValue[0];
            }
        }

        /// <summary>Every key/value pair, one for each stored copy of a value.</summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> KeyValuePairs
        {
            get
            {
                foreach (KeyValuePair<TKey, List<TValue>> entry in _Values)
                {
                    foreach (TValue value in entry.Value)
                    {
                        yield return new KeyValuePair<TKey, TValue>(entry.Key, value);
                    }
                }
            }
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> values;
            if (!_Values.TryGetValue(key, out values))
            {
                values = new List<TValue>();
                _Values.Add(key, values);
            }
            values.Add(value);
        }

        public bool Contains(TKey key, TValue value)
        {
            List<TValue> values;
            return _Values.TryGetValue(key, out values) && values.Contains(value);
        }

        /// <summary>Removes one stored copy of value from key; false when there was none.</summary>
        public bool Remove(TKey key, TValue value)
        {
            List<TValue> values;
            if (!_Values.TryGetValue(key, out values) || !values.Remove(value))
            {
                return false;
            }
            if (values.Count == 0)
            {
                _Values.Remove(key);
            }
            return true;
        }
    }
}
