/*
 * Hands out one lock object per integer key, created on first request and kept for the process in
 * a static map; an object's key is its hash code.
 */
using System.Collections.Generic;

namespace TALRITEC
{
    internal sealed class LockProvider
    {
        private static Dictionary<int, object> Locks = new Dictionary<int, object>();

        public LockProvider()
        {
        }

        internal object GetLock(int key)
        {
            return DictionaryExtensions.GetOrAdd<int, object>(Locks, key, () => new object());
        }

        internal object GetLock(object value)
        {
            return this.GetLock(value.GetHashCode());
        }
    }
}
