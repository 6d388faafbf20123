/*
 * Hands out one lock object per int key from a dictionary shared by all instances; the object
 * overload uses the item's hash code as the key.
 */
using System.Collections.Generic;

namespace A
{
    internal sealed class HLN
    {
        private static Dictionary<int, object> Locks = new Dictionary<int, object>();

        internal object N(int key) => TALRITEC.DictionaryExtensions.GetOrAdd<int, object>(Locks, key, () => new object());
        internal object N(object item) => N(item.GetHashCode());
    }
}
