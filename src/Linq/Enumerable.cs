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
    }
}
