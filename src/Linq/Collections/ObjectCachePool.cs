using System.Collections.Generic;

namespace Quaratia.Linq.Collections
{
    /// <summary>
    /// Keeps the values of the last <c>capacity</c> keys stored; storing a new key beyond that
    /// drops the oldest one. A missing key gives the default value (null for the callers' types).
    /// </summary>
    public class ObjectCachePool<K, V>
    {
        private readonly int _Capacity;
        private readonly Dictionary<K, V> _Values = new Dictionary<K, V>();
        private readonly Queue<K> _Keys = new Queue<K>();

        public ObjectCachePool(int capacity)
        {
            _Capacity = capacity;
        }

        public V this[K key]
        {
            get
            {
                V value;
                _Values.TryGetValue(key, out value);
                return value;
            }
            set
            {
                if (!_Values.ContainsKey(key))
                {
                    _Keys.Enqueue(key);
                    if (_Keys.Count > _Capacity)
                    {
                        _Values.Remove(_Keys.Dequeue());
                    }
                }
                _Values[key] = value;
            }
        }

        public void Clear()
        {
            _Values.Clear();
            _Keys.Clear();
        }
    }
}
