/*
 * Adds nothing to TwoWayDictionary; it is the same map under another name.
 */
namespace Quaratia.Linq.Collections
{
    public class TwoWayTypedHashTable<K, V> : TwoWayDictionary<K, V>
    {
    }
}
