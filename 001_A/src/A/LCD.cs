/*
 * Stores an AMObject's identifiers, names and an array flag as plain properties over private
 * fields, with no validation or side effects in any setter.
 */
using System;
using Pelvedor.DataModel;

namespace A
{
	internal class LCD : AMObject
	{
		#region Fields

		/// <summary>
		/// Nullable, so an unset id stays null instead of becoming Guid.Empty.
		/// </summary>
		private Guid? _applicationId;
		private Guid? _defaultFieldId1;

		private Guid? _defaultFieldId2;

		private Guid? _defaultFieldId3;

		private string _name;

		private string _displayName;
		private string _pluralDisplayName;
		private bool _isArray;

		#endregion

		#region CTOR

		/// <summary>
		/// Leaves every field at its default: ids and strings are null and IsArray is false.
		/// </summary>
		public LCD()
		{
		}

		#endregion

		#region Public Members

		public Guid? ApplicationId
		{
			get { return _applicationId; }
			set { _applicationId = value; }
		}

		/// <summary>
		/// Each default field id is independent, so any one of the three may be null while the
		/// others hold values.
		/// </summary>
		public Guid? DefaultFieldId1
		{
			get { return _defaultFieldId1; }
			set { _defaultFieldId1 = value; }
		}

		public Guid? DefaultFieldId2
		{
			get => _defaultFieldId2;
			set => _defaultFieldId2 = value;
		}

		public Guid? DefaultFieldId3
		{
			get => _defaultFieldId3;
			set => _defaultFieldId3 = value;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string DisplayName
		{
			get => _displayName;
			set => _displayName = value;
		}

		public string PluralDisplayName
		{
			get { return _pluralDisplayName; }
			set { _pluralDisplayName = value; }
		}

		public bool IsArray
		{
			get { return _isArray; }
			set { _isArray = value; }
		}

		#endregion
	}
}
