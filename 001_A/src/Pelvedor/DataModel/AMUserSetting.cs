using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// A per-user value stored as raw bytes under a key.
	/// </summary>
	internal class AMUserSetting
	{
		#region Public, instance properties.
		internal string Key
		{
			get; set;
		}

		internal string StorageKey
		{
			get; set;
		}

		internal byte[] Value
		{
			get; set;
		}

		internal Guid? ApplicationItemId
        {
			get; set;
        }
		#endregion // Public, instance properties.

		#region Constructors and destructor.
		public AMUserSetting()
		{
		}
		#endregion // Constructors and destructor.

		#region Public methods.
        public override string ToString()
		{
			return string.Format("Key: {0} >> Value: {1}", Key, Value);
        }

        /// <summary>
        /// Throws if StorageKey is null, so StorageKey must be set before it is used.
        /// </summary>
        public override int GetHashCode()
        {
			return StorageKey.GetHashCode();
        }

        public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// Two settings are equal when their StorageKeys match; Key and Value are ignored.
			var other = obj as AMUserSetting;
			return other != null && string.Equals(other.StorageKey, StorageKey);
        }
		#endregion // Public methods.
	}
}
