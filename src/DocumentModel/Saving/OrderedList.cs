/*
 * A saveable list that keeps entries in insertion order. Because it is itself a Saveable, lists
 * can nest inside saved data. Entries are read by index or enumeration, and GetEntriesAs gives a
 * typed view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
    public class OrderedList : Saveable, IEnumerable<Saveable>
    {
        private readonly List<Saveable> _InternalList = new List<Saveable>();
        public OrderedList()
        {
        }
        [ComVisible(true)]
        public Saveable this[int index]
        {
            // Both the getter and the setter throw ArgumentOutOfRangeException outside 0 to Count
            // minus 1.
            get { return _InternalList[index]; }
            set { _InternalList[index] = value; }
        }
        [ComVisible(true)]
        public int Count
        {
            get { return _InternalList.Count; }
        }
        [ComVisible(true)]
        public IEnumerator<Saveable> GetEnumerator()
        {
            return _InternalList.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _InternalList.GetEnumerator();
        }
        [ComVisible(true)]
        public void SaveEntry(Saveable s)
        {
            // Entries always go on the end. Duplicates and null are accepted as the underlying
            // List allows them.
            _InternalList.Add(s);
        }
        [ComVisible(true)]
        public void Add(Saveable s)
        {
            // Add forwards to SaveEntry, so both append in the same way.
            SaveEntry(s);
        }
        [ComVisible(true)]
        public void AddRange(IEnumerable<Saveable> values)
        {
            _InternalList.AddRange(values);
        }
        [ComVisible(true)]
        public void RemoveAt(int i)
        {
            _InternalList.RemoveAt(i);
        }
        [ComVisible(true)]
        public IEnumerable<T> GetEntriesAs<T>()
            where T : Saveable
        {
            foreach (Saveable entry in _InternalList)
            {
                // Each entry is cast as the caller enumerates. An entry of another type throws
                // InvalidCastException only when it is reached, after earlier entries have already
                // been yielded.
                yield return (T)entry;
            }
        }
    }
}
