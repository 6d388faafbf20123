using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Hands out one shared lock object per integer key; the dictionary is static, so every
    /// instance shares the same pool.
    /// </summary>
    internal class LockPool
    {
        private static Dictionary<Int32, Object> _locks = new Dictionary<Int32, Object>();

        /// <summary>
        /// Retrieves a preallocated lock object to use in thread safety operations.
        /// </summary>
        internal Object GetLockObject(Int32 key)
        {
            return _locks.GetOrCreate(key, () => new Object());
        }

        internal Object GetLockObject(Object obj)
        {
            // The key is the hash code, so distinct objects with equal hashes share a lock, which
            // can serialize work that has nothing in common.
            return GetLockObject(obj.GetHashCode());
        }
    }
}
