/*
 * Maps keys to saveable values, storing each entry under the key's KeyValue and keeping the
 * original Keyable beside the value, so enumeration and Keys give back the key objects. The String
 * and Int32 lookups use the raw value directly, so they match any Keyable whose KeyValue equals
 * it. Storing null removes an entry, which keeps null values out of the map, and lookups of absent
 * keys return null instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
    public class KeyedDictionary : Saveable, IEnumerable<KeyValuePair<Keyable, Saveable>>
    {
        class InternalComparer : IComparer<IComparable>
        {
            /// <summary>
            /// Ranks values of different types by their position here, and a type that is not
            /// listed gets index -1, so it sorts before string. For a string against an int,
            /// indexes 0 and 3 give a negative result, which puts the string first.
            /// </summary>
            static readonly Type[] TYPE_ORDERING = new[] { typeof(string), typeof(double), typeof(float), typeof(int), typeof(long), typeof(Guid), typeof(bool), typeof(ObjectReference), typeof(InternalObjectReference), typeof(PackageReference) };

            static readonly InternalComparer INSTANCE = new InternalComparer();

            [ComVisible(true)]
            public static InternalComparer Instance
            {
                [ComVisible(true)]
                get { return INSTANCE; }
            }

            [ComVisible(true)]
            public int Compare(IComparable x, IComparable y)
            {
                // Values of the same type use their own CompareTo, and only mixed types fall back
                // to the type ranking.
                Type t1 = x.GetType(), t2 = y.GetType();
                if (t1 == t2)
                    return x.CompareTo(y);

                int o1 = Array.IndexOf(TYPE_ORDERING, t1),
                    o2 = Array.IndexOf(TYPE_ORDERING, t2);

                return o1.CompareTo(o2);
            }
        }

        class EntryPair
        {
            [ComVisible(true)]
            public Keyable Key
            {
                [ComVisible(true)]
                get;
                
                [ComVisible(true)]
                set;
            }

            [ComVisible(true)]
            public Saveable Value
            {
                [ComVisible(true)]
                get;

                [ComVisible(true)]
                set;
            }
        }

        #region InternalDictionary member

        /// <summary>
        /// Keyed by KeyValue, so two Keyable objects with equal KeyValue share one slot, and the
        /// later save replaces the earlier pair.
        /// </summary>
        Dictionary<IComparable, EntryPair> _InternalDictionary = new Dictionary<IComparable, EntryPair>();

        #endregion

        [ComVisible(true)]
        public void SaveEntry(Keyable key, Saveable val)
        {
            // A null value deletes the entry and does nothing if the key is absent, while any
            // other value overwrites an existing pair.
            if (val == null)
                _InternalDictionary.Remove(key.KeyValue);
            else
                _InternalDictionary[key.KeyValue] = new EntryPair { Key = key, Value = val };
        }

        [ComVisible(true)]
        public void Add(Keyable key, Saveable val)
        {
            // Unlike Dictionary.Add, a duplicate key overwrites the old entry rather than
            // throwing.
            SaveEntry(key, val);
        }

        [ComVisible(true)]
        public Saveable GetEntry(Keyable key)
        {
            EntryPair val;
            _InternalDictionary.TryGetValue(key.KeyValue, out val);
            return val == null ? null : val.Value;
        }

        [ComVisible(true)]
        public T GetEntry<T>(Keyable key) where T : Saveable
        {
            // A null result casts to null, and a stored value of another type throws
            // InvalidCastException.
            return (T)GetEntry(key);
        }

        [ComVisible(true)]
        public Saveable GetEntry(String val)
        {
            EntryPair result;
            _InternalDictionary.TryGetValue(val, out result);
            return result == null ? null : result.Value;
        }

        [ComVisible(true)]
        public Saveable GetEntry(Int32 val)
        {
            EntryPair result;
            _InternalDictionary.TryGetValue(val, out result);
            return result == null ? null : result.Value;
        }

        [ComVisible(true)]
        public Saveable this[Keyable key]
        {
            [ComVisible(true)]
            get { return GetEntry(key); }
            [ComVisible(true)]
            set { SaveEntry(key, value); }
        }

        [ComVisible(true)]
        public Saveable this[String key]
        {
            [ComVisible(true)]
            get { return GetEntry(key); }
            // The string is converted to a Keyable to reach SaveEntry, so the stored key object is
            // that converted Keyable.
            [ComVisible(true)]
            set { SaveEntry(key, value); }
        }

        [ComVisible(true)]
        public Saveable this[Int32 key]
        {
            [ComVisible(true)]
            get { return GetEntry(key); }
            [ComVisible(true)]
            set { SaveEntry(key, value); }
        }

        [ComVisible(true)]
        public virtual bool ContainsKey(Keyable key)
        {
            return _InternalDictionary.ContainsKey(key.KeyValue);
        }

        [ComVisible(true)]
        public virtual bool ContainsKey(String key)
        {
            return _InternalDictionary.ContainsKey(key);
        }

        [ComVisible(true)]
        public virtual bool ContainsKey(Int32 key)
        {
            return _InternalDictionary.ContainsKey(key);
        }

        [ComVisible(true)]
        public virtual void RemoveEntry(Keyable key)
        {
            _InternalDictionary.Remove(key.KeyValue);
        }

        [ComVisible(true)]
        public virtual IEnumerable<Keyable> Keys
        {
            // Evaluated lazily over the live map, so changing the dictionary while iterating
            // throws InvalidOperationException.
            [ComVisible(true)]
            get { return _InternalDictionary.Values.Select(x => x.Key); }
        }

        [ComVisible(true)]
        public virtual int Count
        {
            [ComVisible(true)]
            get { return _InternalDictionary.Count; }
        }

        [ComVisible(true)]
        public IEnumerator<KeyValuePair<Keyable, Saveable>> GetEnumerator()
        {
            // Order follows the internal Dictionary, not the type ranking of InternalComparer.
            return _InternalDictionary.Values.Select(x => new KeyValuePair<Keyable, Saveable>(x.Key, x.Value)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
