using System.Collections.Generic;

namespace Quaratia.Linq.Collections
{
    /// <summary>
    /// A set of distinct items.
    /// </summary>
    public class AxSet<T> : HashSet<T>
    {
    }
}
