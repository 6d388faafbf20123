/*
 * Holds one stored entry: a key, a storage key, a raw byte value and an optional application item
 * id, all of which can be set freely. Equality and hashing use StorageKey alone. Two instances
 * with different keys or values but the same StorageKey count as equal and match in hash-based
 * collections.
 */
using System;

namespace A
{
    internal sealed class StoredValue
    {
        private String key;
        private String storageKey;
        private byte[] value;
        private Guid? applicationItemId;
        public StoredValue()
        {
        }

        internal String Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        internal String StorageKey
        {
            get { return storageKey; }
            set { storageKey = value; }
        }

        internal byte[] Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        internal Guid? ApplicationItemId
        {
            get { return applicationItemId; }
            set { applicationItemId = value; }
        }

        public override String ToString()
        {
            return string.Format(KFP.U(227091), Key, Value);
        }

        public override Int32 GetHashCode()
        {
            // This throws NullReferenceException while StorageKey is null, so set StorageKey
            // before the object goes into a dictionary or hash set.
            return StorageKey.GetHashCode();
        }

        public override Boolean Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                // Equal only to another StoredValue with the same StorageKey.
                StoredValue other = obj as StoredValue;
                // String.Equals treats two null StorageKeys as equal.
                return other != null && String.Equals(other.StorageKey, StorageKey);
            }
        }
    }
}
