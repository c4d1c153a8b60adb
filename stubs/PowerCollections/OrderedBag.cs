// Stand-in for the PowerCollections library (Wintellect.PowerCollections), with only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// Items kept sorted by a comparison, duplicates allowed. An item that compares equal to items
    /// already held goes after them, so equal items stay in the order added.
    /// </summary>
    public class OrderedBag<T> : IEnumerable<T>
    {
        private readonly List<T> _Items = new List<T>();
        private readonly Comparison<T> _Comparison;

        public OrderedBag(Comparison<T> comparison)
        {
            _Comparison = comparison;
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public void Add(T item)
        {
            // Binary search for the first held item that sorts after the new one.
            int low = 0;
            int high = _Items.Count;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (_Comparison(_Items[mid], item) <= 0)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            _Items.Insert(low, item);
        }

        public void AddMany(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                Add(item);
            }
        }

        public void Clear()
        {
            _Items.Clear();
        }

        /// <summary>Removes and returns the least item; throws when the bag is empty.</summary>
        public T RemoveFirst()
        {
            if (_Items.Count == 0)
            {
                throw new InvalidOperationException("The collection is empty.");
            }
            T first = _Items[0];
            _Items.RemoveAt(0);
            return first;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
