using System.Collections.Generic;

namespace Quaratia.Linq.Collections
{
    /// <summary>
    /// A dictionary whose indexer gives the default value for a missing key instead of throwing.
    /// </summary>
    public class TypedHashtable<K, V> : Dictionary<K, V>
    {
        public new V this[K key]
        {
            get
            {
                V value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}
