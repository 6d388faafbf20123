/*
 * Describes a link from a column of one CMS list to a column of another. It keeps only the two
 * list ids and fetches the list objects on demand from an ICMSDataService, which it resolves
 * through the service locator. Both list getters share one lock, and they reload a list while the
 * cached one is missing or not in the Done state. Equality and the text form are built from the
 * ids and column names, and the IsRefferedByForeignCMSList flag sets which side the text prints
 * first.
 */
using System;

using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.DataModel;

internal partial class AMForeignKey
{
	#region Annonymous field definitions.
	/// <summary>
	/// Guards both cached lists and their ids; each list property getter and setter locks on it.
	/// </summary>
	private readonly object syncRoot;
	private readonly ICMSDataService cmsDataService;

	private CMSList localCmsList;
	private CMSList foreignCmsList;

	/// <summary>
	/// The ids are the lasting state; the cached lists are rebuilt from them whenever a getter
	/// finds them missing or unfinished.
	/// </summary>
	private Guid localCmsListId;
	private Guid foreignCmsListId;
	#endregion // Annonymous field definitions.

	#region Public, instance properties.
	internal CMSList LocalCMSList
	{
		get
		{
			lock (syncRoot)
			{
				// A cached list is reused only while its State is Done; a null cache or any other
				// state fetches it again by id, so one get may call the service.
				if (localCmsList == null)
				{
					localCmsList = cmsDataService.GetCMSListById(localCmsListId);
				}
				else if(localCmsList.State != CMSListState.Done)
				{
					localCmsList = cmsDataService.GetCMSListById(localCmsListId);
				}

				return localCmsList;
			}
		}
		private set
		{
			Arg.NotNull("value", value);

			lock (syncRoot)
			{
				// The passed instance is not kept: only its id is stored and the cache is cleared,
				// so the first get loads the list from the service.
				localCmsListId = value.Id;
				localCmsList = null;
			}
		}
	}

	internal AMDataField LocalColumn
	{
		get;
		private set;
	}

	internal bool IsSystemRelation
	{
        get
        {
			// True only when both columns are named aminternalparentid or aminternalid, ignoring
			// case; for example, local aminternalid with foreign AMInternalParentId gives true.
			return (string.Equals(LocalColumn.Name, "aminternalparentid", StringComparison.OrdinalIgnoreCase) 
				|| string.Equals(LocalColumn.Name, "aminternalid", StringComparison.OrdinalIgnoreCase))
				&& 
				(string.Equals(ForeignColumn.Name, "aminternalparentid", StringComparison.OrdinalIgnoreCase) 
				|| string.Equals(ForeignColumn.Name, "aminternalid", StringComparison.OrdinalIgnoreCase));
        }
	}

	internal CMSList ForeignCMSList
	{
		get
		{
			lock (syncRoot)
			{
				if (foreignCmsList == null)
				{
					foreignCmsList = cmsDataService.GetCMSListById(foreignCmsListId);
				}
				else if(foreignCmsList.State != CMSListState.Done)
				{
					foreignCmsList = cmsDataService.GetCMSListById(foreignCmsListId);
				}

				return foreignCmsList;
			}
		}
		private set
		{
			Arg.NotNull("value", value);

			lock (syncRoot)
			{
				foreignCmsListId = value.Id;
				foreignCmsList = null;
			}
		}
	}

	internal AMDataField ForeignColumn
	{
		get;
		private set;
	}

	internal bool IsRefferedByForeignCMSList
	{
		get;
		private set;
	}
	#endregion // Public, instance properties.

	#region Constructors and destructor.
	private AMForeignKey()
	{
		syncRoot = new object();

		cmsDataService = ServiceLocator
			.Default
			.Resolve<ICMSDataService>();
	}

	public AMForeignKey(
		CMSList localCmsList,
		AMDataField localColumn,
        CMSList foreignCmsList,
		AMDataField foreignColumn,
		bool isRefferedByForeignCMSList)
		: this()
	{
		Arg.NotNull("localCmsList", localCmsList);
		Arg.NotNull("localColumn", localColumn);
		Arg.NotNull("foreignCmsList", foreignCmsList);
		Arg.NotNull("foreignColumn", foreignColumn);

		// The setters lock syncRoot, so the chained private constructor must already have created
		// it.
		LocalCMSList = localCmsList;
        LocalColumn = localColumn;

		ForeignCMSList = foreignCmsList;
		ForeignColumn = foreignColumn;

        IsRefferedByForeignCMSList = isRefferedByForeignCMSList;
    }
	#endregion // Constructors and destructor.

	#region Public methods.
	public override string ToString()
	{
        // When the foreign list refers back, the two sides swap, so the text prints the foreign
        // list and column first.
        if (!IsRefferedByForeignCMSList)
        {
			return string.Format("[{0}].[{1}] >> [{2}].[{3}]",
				LocalCMSList.ToString(), LocalColumn.Name,
				ForeignCMSList.DataTable.Name, ForeignColumn.Name);
        }

		return string.Format("[{0}].[{1}] >> [{2}].[{3}]",
            ForeignCMSList.ToString(), ForeignColumn.Name,
			LocalCMSList.DataTable.Name, LocalColumn.Name);
    }

	/// <summary>
	/// XOR of the four ids. Swapping local and foreign gives the same hash.
	/// </summary>
	public override int GetHashCode()
	{
		// Reads the ids through the list getters, so hashing may fetch lists from the service,
		// whereas Equals reads the id fields directly.
		return LocalCMSList.Id.GetHashCode()
			^ LocalColumn.Id.GetHashCode()
			^ ForeignCMSList.Id.GetHashCode()
			^ ForeignColumn.Id.GetHashCode();
    }

	public override bool Equals(object obj)
	{
        AMForeignKey other = obj as AMForeignKey;
        if (other == null)
        {
			return false;
        }

		// Equality compares the list ids and the column ids, each on its own side.
		return localCmsListId == other.localCmsListId
			&& foreignCmsListId == other.foreignCmsListId
			&& object.Equals(LocalColumn.Id, other.LocalColumn.Id)
			&& object.Equals(ForeignColumn.Id, other.ForeignColumn.Id);
    }
	#endregion // Public methods.
}
