/*
 * Extension helpers that link list widgets to their data and to a parent list.
 * GetFilterForRelatedParent finds the nearest parent list widget and looks up the parent's active
 * record through a "<list name>.ActiveItemId" argument. It then asks MakeRelationFilter for a
 * filter that follows foreign keys from the child list to the parent list. GetDataSource attaches
 * an ApplicationItem to its DLDataContainer and applies the controller's sorting, headers and
 * indexing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor.DataModel;
using MitaDex;


namespace Pelvedor.Widgets.DataList
{
	public static class DLExtensions
	{
		/// <summary>
		/// Depth-first search over the current list's foreign keys. A key pointing straight at
		/// parent (matched by Id) gives a field filter: the local column equals the active item's
		/// value in the foreign column. Otherwise each non-system relation is followed one level
		/// deeper, and a hit is wrapped in an AMRelationFilter for that key; the first hit wins.
		/// System relations are tried only at depth 1, or once the path already runs through one,
		/// since that recursion passes true.
		/// </summary>
		internal static IAMFilter MakeRelationFilter(CMSList parent, CMSList from, CMSList current, CMSListContent activeItem, int maxDepth, int depth = 1, bool includeSystemRelations = false)
		{
			IAMFilter relationFilter = null;
			try
			{
				// depth starts at 1, so maxDepth 6 allows six levels and a seventh call returns
				// null.
				if (depth > maxDepth || depth < 0)
				{
					Log.TraceWithCategory("Data", "Filter reached maxdepth: {0}", maxDepth);
					return null;
				}

				List<AMForeignKey> fks = new List<AMForeignKey>();
				fks.AddRange(current.RelatedCmsLists);
				fks.AddRange(current.ExternalRelatedCmsLists);

				foreach (AMForeignKey fk in fks)
				{
					if (fk.ForeignCMSList != null && fk.ForeignCMSList.Id == parent.Id)
					{
						var filter = new AMFieldFilter(current, fk.LocalColumn.Name, AMFilter.Operator.Equals, activeItem.GetValue(fk.ForeignColumn.Name));
						relationFilter = filter;
						return filter;
					}
				}

				// On the first call from is null, so only keys without a foreign list are dropped.
				// Deeper calls also skip the list they came from, compared by reference.
				fks = fks.Where(i => i.ForeignCMSList != from).ToList();

				foreach (var fk in fks.Where(i => !i.IsSystemRelation))
				{
					var relFilter = MakeRelationFilter(parent, current, fk.ForeignCMSList, activeItem, maxDepth, depth + 1, includeSystemRelations);
					if (relFilter != null)
					{
						AMRelationFilter filter = new AMRelationFilter(fk, relFilter);
						relationFilter = filter;
						return filter;
					}
				}

				if (includeSystemRelations || depth == 1)
				{
					foreach (var fk in fks.Where(i => i.IsSystemRelation))
					{
						var relFilter = MakeRelationFilter(parent, current, fk.ForeignCMSList, activeItem, maxDepth, depth + 1, true);
						if (relFilter != null)
						{
							AMRelationFilter filter = new AMRelationFilter(fk, relFilter);
							relationFilter = filter;
							return filter;
						}
					}
				}

				return null;
			}
			finally
			{
				if (relationFilter != null)
				{
					Log.InfoWithCategory("Data", "Filter: {0}", relationFilter.ToString());
				}
			}
		}

		internal static IAMFilter GetFilterForRelatedParent(this ApplicationItem childApplicationItem)
		{
			Arg.NotNull("childApplicationItem", childApplicationItem);

			// Tries the lookup with false first, then with true, and accepts either result.
			var parentApplicationItem = DataManager.FindParentOfControllerType(childApplicationItem, typeof(DLController), false);
			if (parentApplicationItem == null)
			{
				parentApplicationItem = DataManager.FindParentOfControllerType(childApplicationItem, typeof(DLController), true);
				
				if (parentApplicationItem == null)
				{
					return null;
				}
			}

			DLDataContainer parentDataSource = DataConnectors.GetDataSource<IDataSource>(parentApplicationItem.Widget, parentApplicationItem) as DLDataContainer;
			if (parentDataSource == null)
			{
				return null;
			}

			DLDataContainer childDataSource = DataConnectors.GetDataSource<IDataSource>(childApplicationItem.Widget, childApplicationItem) as DLDataContainer;
			if (childDataSource == null)
			{
				return null;
			}
			CMSList parentList = parentDataSource.CMSList;
			CMSList childCmsList = childDataSource.CMSList;

			if (parentList == null || childCmsList == null)
			{
				return null;
			}

			// For a parent list named Orders, the key is "Orders.ActiveItemId"; if the child has
			// no such argument, no filter is made.
			string parentCMSListActiveIdKey = string.Format("{0}.ActiveItemId", parentList.Name);

			if (parentList != null && childApplicationItem.Arguments.ContainsKey(parentCMSListActiveIdKey))
			{
				Guid activeItemId = Global.DBGuid(childApplicationItem.Arguments[parentCMSListActiveIdKey]);
				Guid parentActiveItemId = parentApplicationItem.GetArgument<Guid>(parentCMSListActiveIdKey, Guid.Empty);

				// The child's own id is tried first. If that record is not in the parent list, the
				// parent item's argument is used; if neither matches, there is no filter.
				var parentActiveItem = parentList.FirstOrDefault(item => item.Id == activeItemId);

				if (parentActiveItem == null)
				{
					parentActiveItem = parentList.FirstOrDefault(item => item.Id == parentActiveItemId);

					if (parentActiveItem == null)
					{
						return null;
					}
				}

				Log.TraceWithCategory("Data", "Known keys: {0}", string.Join("\n\t\t", childApplicationItem.Arguments
					.Where(kvp => kvp.Key.EndsWith(".ActiveItemId"))
					.Select(kvp => string.Format("{0}={1}", kvp.Key, Global.DBGuid(kvp.Value)))));

				Log.InfoWithCategory("Data", "Record: '{0}'({1}) in {2}", parentActiveItem.Name.OrWhenNullOrEmpty("NoName"), parentActiveItem.Id, parentList.Name);

				return MakeRelationFilter(parentList, null, childCmsList, parentActiveItem, maxDepth: 6);
			}

			return null;
		}

		internal static DLDataContainer GetParentDataSource(this ApplicationItem childApplicationItem)
		{
			Arg.NotNull("childApplicationItem", childApplicationItem);

			var parentApplicationItem = DataManager.FindParentOfControllerType(childApplicationItem, typeof(DLController), false);

			return parentApplicationItem == null
				? null
				: DataConnectors.GetDataSource<IDataSource>(parentApplicationItem.Widget, parentApplicationItem) as DLDataContainer;
		}

		/// <summary>
		/// Each call sets the ApplicationItem and reruns the controller's sorting, header and
		/// indexing setup on the container. Any other data source type yields null.
		/// </summary>
		internal static DLDataContainer GetDataSource(this ApplicationItem applicationItem)
		{
			Arg.NotNull("applicationItem", applicationItem);

			var dataStore = DataConnectors.GetDataSource<IDataSource>(applicationItem.Widget, applicationItem);

			if (dataStore == null)
			{
				return null;
			}

			var listStore = dataStore as DLDataContainer;

			if (listStore != null)
			{
				listStore.ApplicationItem = applicationItem;

				DLController.SetupSorting(listStore, applicationItem);
				DLController.SetupHeaders(listStore, applicationItem);
				DLController.SetupIndexing(listStore, applicationItem);

				return listStore;
			}

			return null;
		}

		/// <summary>
		/// Only CMSListContent items are accepted. The sibling view is created under the nearest
		/// parent list widget, found with the false flag only, and null is returned when there is
		/// none.
		/// </summary>
		internal static ApplicationItem MakeSiblingApplicationItem(this ApplicationItem appItem, object newCurrentItem, CMSList list)
		{
			Arg.NotNull("newCurrentItem", newCurrentItem);

			var newCurrentItemAsCmsContent = newCurrentItem as CMSListContent;

			if (newCurrentItemAsCmsContent == null)
			{
				Log.Warning("Could not cast the new content item to type CMSListContent");
				return null;
			}

			var parentApplicationItem = DataManager.FindParentOfControllerType(appItem, typeof(DLController), false);

			if (parentApplicationItem != null)
			{
				return DataManager.CreateCmsSiblingView(parentApplicationItem, list, newCurrentItemAsCmsContent);
			}

			return null;
		}
	}
}
