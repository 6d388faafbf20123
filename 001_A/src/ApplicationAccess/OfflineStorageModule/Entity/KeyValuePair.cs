/*
 * Holds one stored entry: a key, a storage key, raw byte contents and an optional application item
 * id. Equality and hashing use only StorageKey, so two entries with different Key or Value count
 * as the same entry when their storage keys match.
 */
using System;

namespace ApplicationAccess.OfflineStorageModule.Entity {
  internal sealed class KeyValuePair {
    private string _Key;
    private string _StorageKey;
    private byte[] _Value;
    private Guid? _ApplicationItemId;

    #region Constructors
    public KeyValuePair() {
    }
    #endregion

    #region Internal Properties
    internal string Key {
      get { return _Key; }
      set { _Key = value; }
    }
    internal string StorageKey {
      get { return _StorageKey; }
      set { _StorageKey = value; }
    }
    internal byte[] Value {
      get { return _Value; }
      set { _Value = value; }
    }
    internal Guid? ApplicationItemId {
      get { return _ApplicationItemId; }
      set { _ApplicationItemId = value; }
    }
    #endregion

    #region Overridden Methods
    public override string ToString() {
      // Value is a byte array, so the formatted text shows its type name rather than its bytes.
      return string.Format("Key[={0}]Value[={1}]", Key, Value);
    }
    public override int GetHashCode() {
      // StorageKey must be set before hashing, since it is dereferenced here.
      return StorageKey.GetHashCode();
    }
    public override bool Equals(object obj) {
      if (obj == null)
        return false;
      KeyValuePair other = obj as KeyValuePair;
      // Two entries with null storage keys compare equal, because string.Equals treats both nulls
      // as equal.
      return other != null && string.Equals(other.StorageKey, this.StorageKey);
    }
    #endregion
  }
}
