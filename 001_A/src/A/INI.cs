/*
 * Holds a key, a storage key, a byte value and an optional application item id as plain get/set
 * properties. Identity rests on StorageKey alone, so two instances with the same StorageKey but a
 * different Key or Value are equal, and a HashSet keeps only one of them.
 */
using System;
namespace A
{
    internal sealed class INI
    {
        private string _key;

        private string _storageKey;

        private byte[] _value;

        private Guid? _applicationItemId;

        internal string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        internal string StorageKey
        {
            get
            {
                return _storageKey;
            }
            set
            {
                _storageKey = value;
            }
        }

        internal byte[] Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        internal Guid? ApplicationItemId
        {
            get
            {
                return _applicationItemId;
            }
            set
            {
                _applicationItemId = value;
            }
        }

        public override string ToString()
        {
            return string.Format(WEB.U(225555), Key, Value);
        }

        /// <summary>
        /// Hashing StorageKey keeps the hash consistent with Equals. A null StorageKey makes this
        /// throw NullReferenceException, while Equals treats two null keys as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return StorageKey.GetHashCode();
        }

        /// <summary>
        /// Equal only to another object of this type with the same StorageKey.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var other = obj as INI;
            return other != null && string.Equals(other.StorageKey, StorageKey);
        }
    }
}
