using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using Pelvedor.Misc;

namespace Pelvedor.XForms
{
	/// <summary>
	/// Defines a new CMSListRelation Helper class
	/// </summary>
	internal sealed class CMSListRelation
	{
		#region Fields
		private readonly object _syncRoot;
		private readonly ICMSDataService _cmsDataService;

		private CMSList _localCMSList;
		private CMSList _foreignList;
		private Guid _localColumnData;
		private Guid _foreignColumnData;
		private CMSColumn _localColumn;
		private CMSColumn _foreignColumn;

		private bool _ReferredToCurrentCMSList;
		#endregion Fields

		#region Constructor
		/// <summary>
		/// Every instance gets its own lock and resolves the data service at construction, so the
		/// service must already be registered.
		/// </summary>
		private CMSListRelation()
		{
			_syncRoot = new object();
			_cmsDataService = ServiceLocator.Current.GetService<ICMSDataService>();
		}

		/// <summary>
		/// All four arguments must be non-null. The lists are stored by id only and loaded lazily
		/// on first read.
		/// </summary>
		public CMSListRelation(CMSList localCMSList, CMSColumn localColumn, CMSList foreignList, CMSColumn foreignColumn, bool referedByForeigns)
			: this()
		{
			Guard.ArgumentNotNull("localCMSList", localCMSList);
			Guard.ArgumentNotNull("localColumn", localColumn);
			Guard.ArgumentNotNull("foreignList", foreignList);
			Guard.ArgumentNotNull("foreignColumn", foreignColumn);

			LocalCMSList = localCMSList;
			LocalColumn = localColumn;
			ForeignCMSList = foreignList;
			ForeignColumn = foreignColumn;
			IsRefferedByForeignCMSList = referedByForeigns;
		}
		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets the local CMS list
		/// </summary>
		/// <value>The local CMS list</value>
		internal CMSList LocalCMSList
		{
			get
			{
				// Reloads whenever nothing is cached or the cached list is not Available, so a
				// list that stays unavailable triggers a service call on every read.
				lock (_syncRoot)
				{
					//if localCMSListObject is not present
					//fire a server request
					if (_localCMSList == null)
					{
						_localCMSList = _cmsDataService.GetCMSListById(_localColumnData);
					}
					else if (_localCMSList.Status != CMSListStatus.Available)
					{
						_localCMSList = _cmsDataService.GetCMSListById(_localColumnData);
					}
					return _localCMSList;
				}
			}
			private set
			{
				Guard.ArgumentNotNull("value", value);

				lock (_syncRoot)
				{
					// Keeps only the id and drops the cache, so the next read fetches a fresh
					// copy.
					_localColumnData = value.Id;
					_localCMSList = null;
				}
			}
		}
		/// <summary>
		/// Gets the local column
		/// </summary>
		/// <value>The local column</value>
		internal CMSColumn LocalColumn
		{
			get
			{
				return _localColumn;
			}
			private set
			{
				_localColumn = value;
			}
		}
		/// <summary>
		/// Is cms List id depend on column id
		/// </summary>
		internal bool IsCMSListIdDepend
		{
			get
			{
				// True only when both ends are the list-id column; the two literals differ only in
				// case and both comparisons ignore case, so each pair is redundant.
				if (string.Equals(LocalColumn.Name, "CMSListID", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(LocalColumn.Name, "CMSListId", StringComparison.OrdinalIgnoreCase))
				{
					if (string.Equals(ForeignColumn.Name, "CMSListID", StringComparison.OrdinalIgnoreCase) ||
						string.Equals(ForeignColumn.Name, "CMSListId", StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
				return false;
			}
		} 
		/// <summary>
		/// Gets the foreign CMS list
		/// </summary>
		/// <value>The foriegn CMS list</value>
		internal CMSList ForeignCMSList
		{
			get
			{
				lock (_syncRoot)
				{
					//if localCMSListObject is not present fire a server request
					if (_foreignList == null)
					{
						_foreignList = _cmsDataService.GetCMSListById(_foreignColumnData);
					}
					else if (_foreignList.Status != CMSListStatus.Available)
					{
						_foreignList = _cmsDataService.GetCMSListById(_foreignColumnData);
					}
					return _foreignList;
				}
			}

			private set
			{
				Guard.ArgumentNotNull("value", value);

				lock (_syncRoot)
				{
					_foreignColumnData = value.Id;
					_foreignList = null;
				}
			}
		}
		/// <summary>
		/// Gets the foreign column
		/// </summary>
		/// <value>The foreign column</value>
		internal CMSColumn ForeignColumn
		{
			get { return _foreignColumn; }
			private set { _foreignColumn = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether this 
		/// <see cref="IsRefferedByForeignCMSList"/> is current cms list referred by 
		/// foreign cms list
		/// </summary>
		internal bool IsRefferedByForeignCMSList
		{
			get { return _ReferredToCurrentCMSList; }
			private set { _ReferredToCurrentCMSList = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current object.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current object</returns>
		public override string ToString()
		{
			// Writes the referring side first, so a relation prints the same way whichever end
			// created it.
			if (IsRefferedByForeignCMSList == false)
			{
				return string.Format("{0}.{1} - {2}.{3}"
							, (LocalCMSList).ToString()
							, LocalColumn.Name
							, ForeignCMSList.Name
							, ForeignColumn.Name);
			}
			else {
				return string.Format("{0}.{1} - {2}.{3}"
							, ForeignCMSList.ToString()
							, ForeignColumn.Name
							, LocalCMSList.Name
							, LocalColumn.Name);
			}
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object"/></returns>
		public override int GetHashCode()
		{
			// XOR of the four ids; swapping the local and foreign ends gives the same hash. Each
			// read may load lists through the service.
			return LocalCMSList.Id.GetHashCode()
				^ LocalColumn.Id.GetHashCode()
				^ ForeignCMSList.Id.GetHashCode()
				^ ForeignColumn.Id.GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			CMSListRelation other = obj as CMSListRelation;
			if (other == null)
			{
				return false;
			}
			else
			{
				// Equality compares the list ids and the column ids, each on its own side.
				return _localColumnData == other._localColumnData
					&& _foreignColumnData == other._foreignColumnData
					&& object.Equals(LocalColumn.Id, other.LocalColumn.Id)
					&& object.Equals(ForeignColumn.Id, other.ForeignColumn.Id);
			}
		}

		#endregion Methods
	}
}
