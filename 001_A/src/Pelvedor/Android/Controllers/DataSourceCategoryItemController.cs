/*
 * Lists CMS items as rows, each with a subtitle taken from one of the item's fields. Opening a row
 * whose item carries a "dataSourceFields" string opens a DataSourceCategoryController and passes
 * the whole item under the argument key that controller reads for its header panel. Any other item
 * opens a DataSourceItemController with the item's Id and external data source id. One
 * ControllerInfo serves both cases, and its controller type is switched whenever it differs from
 * the one needed.
 */
using System;
using System.IO;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace Pelvedor.Android.Controllers
{
	internal sealed class DataSourceCategoryItemController : ListViewController<CMSListContent, LinearLayout, DataSourceRowController<CMSListContent>>
	{
		/// <summary>
		/// A single sub-item reused for every opened row; its type, caption, widget and arguments
		/// are overwritten on each open.
		/// </summary>
		private ControllerInfo controllerInfo;

		internal override bool ShouldShowHeader
		{
			get
			{
				return false;
			}
		}

		public DataSourceCategoryItemController (IntPtr p, JniHandleOwnership o) : base (p, o)
		{
		}

		protected override void OnInitialized ()
		{
			base.OnInitialized ();

			this.ShowLoadingAsync<object> (null, false).ConfigureAwait (false);
		}

		protected override void OnCreateControlRow (int position, DataSourceRowController<CMSListContent> row, CMSListContent data)
		{
			base.OnCreateControlRow (position, row, data);

			// A missing or non-string field value gives an empty subtitle.
			var subtitle = data [StringTable.Get (201989)] as string ?? string.Empty;
			row.SetSubtitle (subtitle);
		}

		protected override void OnOpenListController (DataSourceRowController<CMSListContent> controller)
		{
			base.OnOpenListController (controller);

			// A row without data opens nothing beyond what the base class does.
			if (controller.DataObject == null)
				return;

			var dataSourceFields = controller.DataObject["dataSourceFields"] as string;

			if (dataSourceFields != null) {
				if (controllerInfo == null)
					controllerInfo = ApplicationItem.CreateSubItem (string.Empty, typeof(DataSourceCategoryController), true, null);

				// The sub-item may have been created earlier for the item controller, so its type
				// is switched back here when needed.
				if (controllerInfo.ControllerType != typeof(DataSourceCategoryController))
					controllerInfo.ControllerType = typeof(DataSourceCategoryController);

				controllerInfo.Caption = ApplicationItem.Caption;
				controllerInfo.Widget = ApplicationItem.Widget;
				controllerInfo["dataSourceItemController"] = "JIF_DataSourceItemController";
				controllerInfo["dataSourceFields"] = dataSourceFields;
				// This is the key DataSourceCategoryController.OnInitialized reads into its header
				// item.
				controllerInfo.Arguments ["readSerializedModelListViewControllerObj"] = controller.DataObject;

				DroidUtil.StaticValues (ApplicationItem) ["readSerializedValue"] = "True";
				LoadController (controllerInfo);
				return;
			}

			if (controllerInfo == null)
				controllerInfo = ApplicationItem.CreateSubItem (ApplicationItem.Caption, typeof(DataSourceItemController), true, null);

			if (controllerInfo.ControllerType != typeof(DataSourceItemController))
				controllerInfo.ControllerType = typeof(DataSourceItemController);

			controllerInfo.Caption = ApplicationItem.Caption;
			controllerInfo.Widget = ApplicationItem.Widget;
			controllerInfo.DataObject = controller.DataObject.Id.ToString ();
			controllerInfo.Arguments ["dataSourceId"] = controller.DataObject.ExternalDataSourceID;
			LoadController (controllerInfo);
		}

		private static string Name (CMSListContent data)
		{
			return data.Name;
		}

		private static string Description (CMSListContent data)
		{
			return data.Description;
		}

		private static string Url (CMSListContent data)
		{
			if (!string.IsNullOrEmpty (data.Url)) {
				var url = data.ContentUri ();
				try {
					if (url.Contains (".ggp-150.jpg")) {
						// Same rewrite as in the grid: "a.ggp-150.jpg" becomes "a.ggp.jpg", and on
						// an exception the url is left unchanged.
						url = url.Remove (url.LastIndexOf (".ggp-150.jpg")) + ".ggp" + Path.GetExtension (url);
					}
				} catch (Exception ex) {
					ex.Debug (null, true, false);
				}
				return url;
			}
			if (!string.IsNullOrEmpty (data.ImageId)) {
				return data.ImageId;
			}
			// An empty string is returned when the item has neither Url nor ImageId.
			return "";
		}
	}
}
