// Stand-in for the PowerCollections library (Wintellect.PowerCollections), with only the members the project calls.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>An unordered collection of distinct items, held in a HashSet.</summary>
    public class Set<T> : IEnumerable<T>
    {
        private readonly HashSet<T> _Items;

        public Set()
        {
            _Items = new HashSet<T>();
        }

        public Set(IEnumerable<T> collection)
        {
            _Items = new HashSet<T>(collection);
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        /// <summary>Returns false when the item was already in the set.</summary>
        public bool Add(T item)
        {
            return _Items.Add(item);
        }

        public void AddMany(IEnumerable<T> collection)
        {
            _Items.UnionWith(collection);
        }

        public bool Remove(T item)
        {
            return _Items.Remove(item);
        }

        public void RemoveMany(IEnumerable<T> collection)
        {
            _Items.ExceptWith(collection);
        }

        public bool Contains(T item)
        {
            return _Items.Contains(item);
        }

        public Set<T> Clone()
        {
            return new Set<T>(_Items);
        }

        /// <summary>A new set with the items of this set and otherSet; neither is changed.</summary>
        public Set<T> Union(Set<T> otherSet)
        {
            Set<T> result = Clone();
            result._Items.UnionWith(otherSet._Items);
            return result;
        }

        /// <summary>A new set with the items in both this set and otherSet; neither is changed.</summary>
        public Set<T> Intersection(Set<T> otherSet)
        {
            Set<T> result = Clone();
            result._Items.IntersectWith(otherSet._Items);
            return result;
        }

        /// <summary>A new set with the items of this set that are not in otherSet; neither is changed.</summary>
        public Set<T> Difference(Set<T> otherSet)
        {
            Set<T> result = Clone();
            result._Items.ExceptWith(otherSet._Items);
            return result;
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
