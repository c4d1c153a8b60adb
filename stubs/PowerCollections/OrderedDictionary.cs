// Stand-in for the PowerCollections library (Wintellect.PowerCollections), with only the members the project calls.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>A dictionary whose keys are kept sorted; SortedDictionary does the work.</summary>
    public class OrderedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>
    {
    }
}
