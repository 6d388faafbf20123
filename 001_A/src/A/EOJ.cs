/*
 * Carries a key, a storage key, a byte value and an optional application item id. Equals and
 * GetHashCode use StorageKey alone, so two instances with different Key or Value still count as
 * equal when their StorageKey matches.
 */
using System;

namespace A
{
	internal sealed class EOJ
	{
		private string _Key;

		private string _StorageKey;

		private byte[] _Value;

		private Guid? _ApplicationItemId;

		internal string Key
		{
			get { return _Key; }
			set { _Key = value; }
		}

		internal string StorageKey
		{
			get { return _StorageKey; }
			set { _StorageKey = value; }
		}

		internal byte[] Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		internal Guid? ApplicationItemId
		{
			get { return _ApplicationItemId; }
			set { _ApplicationItemId = value; }
		}

		#region Object overrides

		public override string ToString()
		{
			return string.Format(@"key: '{0}' >> value: '{1}'", Key, Value);
		}

		public override int GetHashCode()
		{
			// StorageKey must be set before the instance is hashed, because a null key throws
			// here.
			return this.StorageKey.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			EOJ other = obj as EOJ;
			// string.Equals compares ordinally, and two null storage keys count as equal.
			return other != null && string.Equals(other.StorageKey, this.StorageKey);
		}

		#endregion
	}
}
