// Stand-in for the PowerCollections library (Wintellect.PowerCollections), with only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    public static class Algorithms
    {
        public static int Count<T>(IEnumerable<T> collection)
        {
            return collection.Count();
        }

        /// <summary>Index of the first item matching predicate, or -1 when none does.</summary>
        public static int FindFirstIndexWhere<T>(IList<T> list, Predicate<T> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The first item matching predicate, or default(T) when none does.</summary>
        public static T FindFirstWhere<T>(IEnumerable<T> collection, Predicate<T> predicate)
        {
            foreach (T item in collection)
            {
                if (predicate(item))
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>Removes every item matching predicate from list and returns them, in list order.</summary>
        public static ICollection<T> RemoveWhere<T>(IList<T> list, Predicate<T> predicate)
        {
            List<T> removed = new List<T>();
            for (int i = 0; i < list.Count; )
            {
                if (predicate(list[i]))
                {
                    removed.Add(list[i]);
                    list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            return removed;
        }

        /// <summary>The items of source from last to first, read lazily.</summary>
        public static IEnumerable<T> Reverse<T>(IList<T> source)
        {
            for (int i = source.Count - 1; i >= 0; i--)
            {
                yield return source[i];
            }
        }

        /// <summary>A new array with the items of collection in their natural order.</summary>
        public static T[] Sort<T>(IEnumerable<T> collection)
        {
            T[] array = collection.ToArray();
            Array.Sort(array);
            return array;
        }

        /// <summary>Sorts list in place; items that compare equal keep their order.</summary>
        public static void StableSortInPlace<T>(IList<T> list, IComparer<T> comparer)
        {
            T[] sorted = list.OrderBy(item => item, comparer).ToArray();
            for (int i = 0; i < sorted.Length; i++)
            {
                list[i] = sorted[i];
            }
        }

        public static IEnumerable<T> TypedAs<T>(IEnumerable untypedCollection)
        {
            return untypedCollection.Cast<T>();
        }
    }
}
