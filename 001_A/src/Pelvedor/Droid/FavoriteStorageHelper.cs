/*
 * Keeps a per-URL set of favourite items in a locally stored CMS list, keyed by the entry URL plus
 * a name derived from each item. Lookups go through the two GetItem overloads: one matches a Guid
 * parsed from the stored name, the other matches the item's computed display value from
 * getDataValue. Every add, remove or description change edits the list, raises the shared Dirty
 * flag and saves the whole list through DataManager. Callers poll IsDirty, which clears the flag
 * as it reads it.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor;
using System.Linq;
using System.Reflection;
using A;

namespace Pelvedor.Droid
{
	static class FavoriteStorageHelper
	{
		/// <summary>
		/// Set to true by every write and cleared only by reading IsDirty.
		/// </summary>
		static bool Dirty = false;

		/// <summary>
		/// Read-and-reset: the first read after a change returns true, and later reads return false
		/// until the next save, so only one poller sees each change.
		/// </summary>
		internal static bool IsDirty
		{
			get
			{ 
				var dirty = Dirty;
				Dirty = false;
				return dirty;
			}
		}

		/// <summary>
		/// Id of the local CMS list that holds all favourite entries.
		/// </summary>
		static readonly Guid FavoriteGuid = new Guid(BIN.N(243769));

		/// <summary>
		/// Picks the value stored as a favourite's Name. A non-CMS object, or one whose list
		/// definition is not found, falls back to its Id. Otherwise the first field that passes
		/// isDisplayField is read through the indexer, then by reflection if that gives null. Id is
		/// used when neither yields a value.
		/// </summary>
		static object getDataValue(AMObject obj)
		{
			var cmsListDictObj = (obj as CMSListContent);

			if (cmsListDictObj == null)
			{
				return obj.Id;
			}

			Pelvedor.CMSList dataTypeObj = null;
			// The shared CmsData dictionary is read only while holding its own lock.
			lock (GTA.MitaDex.NA.CmsData)
			{
				GTA.MitaDex.NA.CmsData.TryGetValue(cmsListDictObj.CMSListId, out dataTypeObj);
			}

			if (dataTypeObj == null)
			{
				return obj.Id;
			}

			var nonIdDataTypeFields = dataTypeObj.DataFields
				.Where(isDisplayField)
				.ToList();

			if (nonIdDataTypeFields.Count() > 0)
			{
				var firstFiled = nonIdDataTypeFields.First().Name;

				var propVal = cmsListDictObj[firstFiled];
				if (propVal != null)
				{
					return propVal;
				}

				PropertyInfo pi = DataManager.GetProperty(cmsListDictObj.GetType(), firstFiled);
				if (null != pi)
				{
					return pi.GetValue(cmsListDictObj, null);
				}
			}

			return obj.Id;
		}

		static Pelvedor.CMSList FavoriteDataType
		{
			get
			{
				return DataManager.GetLocalCmsList(FavoriteGuid);
			}
		}

		static CMSListContent GetItem(Guid itemID, string url)
		{
			// A null stored Url counts as empty, so entries saved with a null Url match
			// FavoriteUrls.Default.
			var cmsItem = FavoriteDataType.FirstOrDefault<CMSListContent>(cms => (cms.Url ?? string.Empty).Equals(url, StringComparison.OrdinalIgnoreCase)
																  && GetGuid(cms) == itemID);
			return cmsItem;
		}

		static CMSListContent GetItem(AMObject item, string url)
		{
			var itemValue = MitaDex.Global.DBString(getDataValue(item));

			// The name comparison is ordinal and case-sensitive, unlike the URL comparison.
			var cmsItem = FavoriteDataType.FirstOrDefault<CMSListContent>(cms => (cms.Url ?? string.Empty).Equals(url, StringComparison.OrdinalIgnoreCase)
																  && string.Equals(cms.Name, itemValue));
			return cmsItem;
		}

		internal static bool IsFavourite(Guid item, string url)
		{
			return GetItem(item, url)!=null;
		}

		internal static bool IsFavourite(AMObject item, string url)
		{
			return GetItem(item, url)!=null;
		}

		internal static string FavouriteDescription(AMObject item, string url)
		{
			var cms = GetItem(item, url);
			if (cms != null)
			{
				return cms.Description;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns Guid.Empty for a null item, an empty name, or a name that does not parse as a
		/// Guid.
		/// </summary>
		static Guid GetGuid(CMSListContent item)
		{
			if (item == null || string.IsNullOrEmpty(item.Name))
			{
				return Guid.Empty;
			}

			Guid endStateID = Guid.Empty;
			var isGuid = Guid.TryParse(item.Name, out endStateID);

			return endStateID;
		}

		/// <summary>
		/// A null or empty description removes the favourite. Otherwise the entry is created if
		/// missing, given the description, and saved even when nothing changed.
		/// </summary>
		internal static void SetFavourite(AMObject item, string url, string description)
		{
			var cms = GetItem(item, url);

			if (string.IsNullOrEmpty(description))
			{
				SetFavourite(item, false, url);
				return;
			}
			else if (cms == null)
			{
				cms = new CMSListContent
				{
					CMSListId = FavoriteDataType.Id,
					Name = MitaDex.Global.DBString(getDataValue(item)),
					Url = url
				};
				FavoriteDataType.Add(cms);
			}
			cms.Description = description;
			Dirty = true;

			DataManager.SaveCmsList(FavoriteDataType);
		}

		/// <summary>
		/// Saves only when the set changes: adding an existing entry or removing a missing one does
		/// nothing and leaves Dirty untouched.
		/// </summary>
		internal static void SetFavourite (AMObject item, bool isFavourite, string url)
		{
			var cms = GetItem(item, url);

			if (isFavourite)
			{
				if (cms == null)
				{
					cms = new CMSListContent
					{
						CMSListId = FavoriteDataType.Id,
						Name = MitaDex.Global.DBString(getDataValue(item)),
						Url = url
					};
					FavoriteDataType.Add(cms);
					Dirty = true;
					DataManager.SaveCmsList(FavoriteDataType);
				}
			}
			else
			{
				if (cms != null)
				{
					var removed = FavoriteDataType.Remove(cms);
					Dirty = true;
					DataManager.SaveCmsList(FavoriteDataType);
				}
			}
		}

		internal static void AddFavourite(Pelvedor.DataModel.AMObject item, string url)
		{
			Guard.NotNull(BIN.N(122887), item);

			SetFavourite(item, true, url);
		}

		internal static void RemoveFavourite(AMObject item, string url)
		{
			Guard.NotNull(BIN.N(122887), item);

			SetFavourite(item, false, url);
		}

		/// <summary>
		/// Accepts String-typed fields whose names contain none of the four excluded substrings.
		/// </summary>
		static bool isDisplayField(DataModel.AMDataField field)
		{
			if (object.Equals(field.DataTypeId, Pelvedor.Environment.DataTypes.String))
			{
				if (!field.Name.Contains(BIN.N(243729)) && !field.Name.Contains(BIN.N(243750))
				  && !field.Name.Contains(BIN.N(150382)) && !field.Name.Contains(BIN.N(243022)))
				{
					return true;
				}
			}
			return false;
		}

		public struct FavoriteUrls
		{
			/// <summary>
			/// Different URL values keep separate favourite sets for the same item.
			/// </summary>
			public static readonly string Default = string.Empty;
			public static readonly string Other = BIN.N(151846);
		}
	}
}
