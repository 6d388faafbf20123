/*
 * Builds one photo data source per key, where the key is the Id of the nearest non-client-only
 * item that has a parent. CreateInstance unwraps a non-data-source item that has exactly one data
 * source, hands camera-roll widgets to PageSources2Manager, and otherwise wraps the top parent's
 * data in a FotoFacebookManager.
 */
using System;
using System.Linq;
using Pelvedor.IoC;

namespace Pelvedor
{
	/// <summary>
	/// Facebook manager.
	/// </summary>
	[PelvedorService ("FotoUploadDataSource", 0)]
	[Preserve (AllMembers = true)]
	[PelvedorService ("foto2")]
	[PelvedorService ("FotoFacebookAlbumDataSource", 0, "Facebook")]
	[PelvedorService ("FotoPicasaDataSource", 0), PelvedorService ("FotoInstagramDataSource", 0), PelvedorService ("FotoFlickrDataSource", 0)]
	internal sealed class FotoManager : FacebookManagerGeneric<RestDataSourceItemSync>
	{
		protected override string ManagerKey (DataSourceItem dataSourceItem)
		{
			// Managers are keyed by the parent component's Id, or by the item's own Id when there is
			// none. GetParentComponent returns null for a root item.
			return (GetParentComponent (dataSourceItem) ?? dataSourceItem).Id.ToString ();
		}

		protected override RestDataSourceItemSync CreateInstance (DataSourceItem dataSourceItem)
		{
			if (!dataSourceItem.IsDataSource) {

				if (dataSourceItem.DataSources != null) {
					if (dataSourceItem.DataSources.Count == 1) {
						dataSourceItem = dataSourceItem.DataSources.First ();
					}
				}
			}

			var component = GetParentComponent (dataSourceItem);
			var dataSource = GetParentComponent (dataSourceItem.GetTopParent ());

			if (dataSourceItem.Widget.Equals (DataSourceWidgets.CameraRollDataSourceWidget, StringComparison.CurrentCultureIgnoreCase)) {
				return new PageSources2Manager ().GetInstance (dataSourceItem);
			}


			// The component is passed only when it is itself a data source, and
			// FotoFacebookManager then keeps only items whose ApplicationItemId equals its Id.
			var retVal = new FotoFacebookManager (Settings.CreateDataSourceItem (dataSource, true), component != null && component.IsDataSource ? component : null);

			return retVal;
		}

		/// <summary>
		/// Climbs past client-only items. For example, client-only C under non-client-only B under
		/// root A gives B, while any item without a parent gives null.
		/// </summary>
		private DataSourceItem GetParentComponent (DataSourceItem item)
		{
			if (item.IsClientOnly && item.Parent != null) {
				return GetParentComponent (item.Parent);
			} else {
				if (item.Parent == null) {
					return null;
				}
			}
			return item;
		}
	}
}
