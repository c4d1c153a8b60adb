using System.Collections;
using System.Collections.Generic;

namespace Quaratia.Linq
{
    /// <summary>
    /// Sequence helpers that System.Linq lacks.
    /// </summary>
    public static class Enumerable
    {
        /// <summary>
        /// The items of the list from the last to the first, read by index as the sequence is walked.
        /// </summary>
        public static IEnumerable<T> ReverseEnumerable<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                yield return list[i];
            }
        }

        /// <summary>
        /// The items of the sequence from the last to the first.
        /// </summary>
        public static IEnumerable<T> ReverseEnumerable<T>(this IEnumerable<T> source)
        {
            return System.Linq.Enumerable.Reverse(source);
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                return !e.MoveNext();
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || source.IsEmpty();
        }

        /// <summary>
        /// Counts a non-generic sequence (System.Linq counts only generic ones).
        /// </summary>
        public static int Count(this IEnumerable source)
        {
            int count = 0;
            foreach (object item in source)
            {
                count++;
            }
            return count;
        }

        public static bool NotContains<T>(this IEnumerable<T> source, T value)
        {
            return !System.Linq.Enumerable.Contains(source, value);
        }

        public static Dictionary<K, V> ToDictionary<K, V>(this IEnumerable<KeyValuePair<K, V>> pairs)
        {
            Dictionary<K, V> result = new Dictionary<K, V>();
            foreach (KeyValuePair<K, V> pair in pairs)
            {
                result.Add(pair.Key, pair.Value);
            }
            return result;
        }

        public static T GetItemAt<T>(this IEnumerable<T> source, int index)
        {
            return System.Linq.Enumerable.ElementAt(source, index);
        }

        /// <summary>
        /// Plain static forms (not extensions, so they never clash with System.Linq's) for callers
        /// that name this class.
        /// </summary>
        public static T[] ToArray<T>(IEnumerable<T> source)
        {
            return System.Linq.Enumerable.ToArray(source);
        }

        public static bool Contains<T>(IEnumerable<T> source, T value)
        {
            return System.Linq.Enumerable.Contains(source, value);
        }
    }
}
