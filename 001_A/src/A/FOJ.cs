/*
 * Describes a join between two CMS lists, with one column on each side. Each list is kept only as
 * its id, and the full list is fetched through GPT under a lock when the property is read. The
 * private constructor resolves GPT from AMIoCContainer before the public constructor validates its
 * arguments and stores them. Equality and hashing rest on the two list ids and the two column ids.
 */
using System;
using System.Linq;

namespace A
{
	internal sealed class FOJ
	{
		/// <summary>
		/// This guards both list ids and both cached lists, so a fetch and a reset cannot
		/// interleave.
		/// </summary>
		readonly object _SyncRoot = new object();

		Guid _LeftCMSListId;

		Guid _RightCMSListId;

		/// <summary>
		/// Assigned once in the private constructor, which the public constructor chains to before
		/// any setter uses it.
		/// </summary>
		readonly GPT _CMSListBusiness = null;

		CMSList _LeftCMSList;

		CMSList _RightCMSList;

		Pelvedor.DataModel.AMDataField _LocalColumn;

		Pelvedor.DataModel.AMDataField _ForeignColumn;

		bool _IsRefferedByForeignCMSList;

		/// <summary>
		/// Kept private so that every instance is created through the validating constructor.
		/// </summary>
		private FOJ()
		{
			_CMSListBusiness = AMIoCContainer.Resolve<GPT>();
		}

		/// <summary>
		/// Lists and columns are all required; the flag records which side holds the foreign id.
		/// </summary>
		public FOJ(CMSList leftCMSList, Pelvedor.DataModel.AMDataField localColumn, CMSList rightCMSList, Pelvedor.DataModel.AMDataField foreignColumn, bool isrefferedByForeignCMSList)
			: this()
		{
			if (leftCMSList == null)
				throw new ArgumentNullException(@"leftCMSList");

			if (localColumn == null)
				throw new ArgumentNullException(@"leftCMSListColumn");

			if (rightCMSList == null)
				throw new ArgumentNullException(@"rightCMSList");

			if (foreignColumn == null)
				throw new ArgumentNullException(@"rightCMSListColumn");

			// The list setters store only the id and clear the cache, so the first read of each
			// list always fetches it.
			LeftCMSList = leftCMSList;
			LocalColumn = localColumn;
			RightCMSList = rightCMSList;
			ForeignColumn = foreignColumn;
			IsRefferedByForeignCMSList = isrefferedByForeignCMSList;
		}

		internal CMSList LeftCMSList
		{
			get
			{
				lock (_SyncRoot)
				{
					// A cached list is reused only while its LastAccessStatus is NewlyCreated; any
					// other status triggers a new fetch on every read.
					if (_LeftCMSList == null)
						_LeftCMSList = _CMSListBusiness.GetDetails(_LeftCMSListId);
					else
						if (_LeftCMSList.LastAccessStatus != AccessStatus.NewlyCreated)
						_LeftCMSList = _CMSListBusiness.GetDetails(_LeftCMSListId);

					return _LeftCMSList;
				}
			}

			private set
			{
				if (value == null)
					throw new ArgumentNullException(@"value");

				lock (_SyncRoot)
				{
					// Only the id is kept, and the next getter call loads a fresh copy.
					_LeftCMSListId = value.Id;
					_LeftCMSList = null;
				}
			}
		}

		internal Pelvedor.DataModel.AMDataField LocalColumn
		{
			get { return _LocalColumn; }
			private set { _LocalColumn = value; }
		}

		internal bool IsPrimarySecondaryRelation
		{
			get
			{
				// Both columns must carry one of the two helper id names, compared ignoring case;
				// for example, a local column named with CMSListIDColumnName and a foreign column
				// named with PelvedorIDColumnName gives true.
				return (string.Equals(LocalColumn.Name, Helper.PelvedorIDColumnName, StringComparison.OrdinalIgnoreCase) || string.Equals(LocalColumn.Name, Helper.CMSListIDColumnName, StringComparison.OrdinalIgnoreCase))
					&& (string.Equals(ForeignColumn.Name, Helper.PelvedorIDColumnName, StringComparison.OrdinalIgnoreCase) || string.Equals(ForeignColumn.Name, Helper.CMSListIDColumnName, StringComparison.OrdinalIgnoreCase));
			}
		}

		internal CMSList RightCMSList
		{
			get
			{
				lock (_SyncRoot)
				{
					if (_RightCMSList == null)
						_RightCMSList = _CMSListBusiness.GetDetails(_RightCMSListId);
					else
						if (_RightCMSList.LastAccessStatus != AccessStatus.NewlyCreated)
						_RightCMSList = _CMSListBusiness.GetDetails(_RightCMSListId);

					return _RightCMSList;
				}
			}

			private set
			{
				if (value == null)
					throw new ArgumentNullException(@"value");

				lock (_SyncRoot)
				{
					_RightCMSListId = value.Id;
					_RightCMSList = null;
				}
			}
		}

		internal Pelvedor.DataModel.AMDataField ForeignColumn
		{
			get { return _ForeignColumn; }
			private set { _ForeignColumn = value; }
		}

		/// <summary>
		/// Flag which indicates if the right cmslist has the column indicating the foreign id of the left cmslist
		/// e.g left_cmslist.col1 = right_cmslist.col2
		/// this flag would be true if col1 is null
		/// this flag would be false if col2 is null
		/// 
		/// this info is used when querying from the cmslist
		/// e.g cmslist.Select().Where("colname", "colvalue").Execute();
		/// for a cmslist which has relations with other cmslists
		/// 
		/// </summary>
		internal bool IsRefferedByForeignCMSList
		{
			get { return _IsRefferedByForeignCMSList; }
			private set { _IsRefferedByForeignCMSList = value; }
		}

		#region Object overrides

		public override string ToString()
		{
			// When the right list holds the foreign id, the sides are swapped, so the referring
			// list is printed first. Both list getters run here and may fetch.
			if (!IsRefferedByForeignCMSList)
				return string.Format("left_cmslist: '{0}' >> left_cmslist_column: '{1}' >> right_cmslist: '{2}' >> right_cmslist column: '{3}'",
			LeftCMSList.ToString(),
			LocalColumn.Name,
			RightCMSList.Name,
			ForeignColumn.Name);
			else
				return string.Format("left_cmslist: '{0}' >> left_cmslist_column: '{1}' >> right_cmslist: '{2}' >> right_cmslist column: '{3}'",
				RightCMSList.ToString(),
			ForeignColumn.Name,
			LeftCMSList.Name,
			LocalColumn.Name);
		}

		public override int GetHashCode()
		{
			// XOR ignores order, so swapping the two lists while keeping the same columns gives
			// the same hash; Equals still tells those cases apart.
			return LeftCMSList.Id.GetHashCode() ^ LocalColumn.Id.GetHashCode() ^ RightCMSList.Id.GetHashCode() ^ ForeignColumn.Id.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Equals reads the stored ids directly, so it never fetches a list.
			FOJ other = obj as FOJ;
			if (other == null)
				return false;

			// Equality compares the list ids and the column ids, each on its own side.
			return _LeftCMSListId == other._LeftCMSListId
				&& _RightCMSListId == other._RightCMSListId
				&& object.Equals(LocalColumn.Id, other.LocalColumn.Id)
				&& object.Equals(ForeignColumn.Id, other.ForeignColumn.Id);
		}

		#endregion
	}
}
