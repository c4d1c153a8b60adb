using System.Collections.Generic;

namespace Quaratia.Linq.Collections
{
    /// <summary>
    /// A set of distinct items.
    /// </summary>
    public class AxSet<T> : HashSet<T>
    {
        /// <summary>
        /// Declared here beside the Add below, so that adding a single item (a string too) never
        /// picks the sequence form.
        /// </summary>
        public new bool Add(T item)
        {
            return base.Add(item);
        }

        /// <summary>
        /// Adds each of the items; ones already in the set are skipped.
        /// </summary>
        public void Add<U>(IEnumerable<U> items) where U : T
        {
            foreach (U item in items)
            {
                Add(item);
            }
        }
    }
}
