/*
 * Shows a grid of CMS list items loaded through the cache base class, above a header panel that
 * describes a parent item. OnInitialized reads that parent item from the controller's arguments
 * and picks the column count. OnBeforeCacheLoad fills the header panel, and OnCacheLoaded keeps
 * the loaded items in model. RefreshGrid posts SetAdapter to the main thread; SetAdapter creates
 * the adapter once and afterwards only swaps its items. Tapping a cell finds the item by the Id
 * kept in the cell's holder and opens an item controller for it. View and cache handlers are added
 * on resume and removed on pause, and every registration first unregisters so handlers are never
 * attached twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace Pelvedor.Android.Controllers
{
	internal sealed partial class DataSourceCategoryController : ListCacheController<CMSListContent>
	{
		/// <summary>
		/// Parent item deserialized from the argument "readSerializedModelListViewControllerObj";
		/// when it is null, HandleProductInfo hides the whole header panel.
		/// </summary>
		CMSListContent mlvo;

		GridView grdViewCategories;
		LinearLayout lnrProductInfo;
		TextView txtViewMessage;

		TextView txtTitle, txtLabel, txtLabelCount;
		View seperatorProduct, seperatorGrid;
		ControllerInfo dataSourceItemController;

		/// <summary>
		/// Items from the latest cache load; RefreshGrid does nothing while this is null, and item
		/// clicks search it by Id.
		/// </summary>
		List<CMSListContent> model;

		bool disposed;

		GenericListAdapter<CMSListContent> gridAdapter;
		/// <summary>
		/// Either 4 or 3; CreateItemView also divides the screen width by it to size each cell.
		/// </summary>
		int numOfColumns;
		PullToRefreshHelper pullToRefresh;
		/// <summary>
		/// Kept separately because the helper only exists after OnViewCreated, which applies this
		/// stored value to it.
		/// </summary>
		bool pullToRefreshEnabled;
		bool refreshPending;

		public DataSourceCategoryController () : base (Resource.Layout.DataSourceGridController, Resource.Id.contentFrame)
		{
		}

		public DataSourceCategoryController (IntPtr p, JniHandleOwnership o) : base (p, o)
		{
		}

		/// <summary>
		/// Splits a name such as "(12) Shoes" into Count "(12)", parentheses kept, and Caption
		/// "Shoes"; with Multiline, ^ and $ also match at line breaks, so a single line of a
		/// multi-line name can match.
		/// </summary>
		private static readonly Regex nameRegex = new Regex (@"^(?<Count>\(\d+\)) (?<Caption>.*)$", RegexOptions.Multiline); // (#) -> (Count) (Caption)

		internal override bool ShouldShowHeader
		{
			get
			{
				return false;
			}
		}

		internal bool CanRefresh
		{
			get
			{
				return pullToRefreshEnabled;
			}
			// Before OnViewCreated only the field is stored; afterwards the value is also pushed
			// to the live helper.
			set
			{
				pullToRefreshEnabled = value;
				if (pullToRefresh != null)
					pullToRefresh.Enabled = value;
			}
		}

		protected override void OnGetViewElements ()
		{
			base.OnGetViewElements ();
			if (this.IsDisposed ())
				return;

			// Safe to call again later because RegisterCacheEvents removes each handler before
			// adding it.
			RegisterCacheEvents ();

			grdViewCategories = FindById<GridView> (Resource.Id.gridViewCategories);
			txtViewMessage = FindById<TextView> (global::Android.Resource.Id.Empty);
			lnrProductInfo = FindById<LinearLayout> (Resource.Id.lnrProductInfo);

			txtTitle = FindById<TextView> (Resource.Id.txtTitle);
			txtLabel = FindById<TextView> (Resource.Id.txtLabel);
			txtLabelCount = FindById<TextView> (Resource.Id.txtLabelCount);
			seperatorProduct = FindById<View> (Resource.Id.seperatorProductList);
			seperatorGrid = FindById<View> (Resource.Id.seperatorDataSourceGrid);

			// Makes the message view the grid's EmptyView, so Android shows it in place of the
			// grid while the adapter has no items.
			View gridView = grdViewCategories.NotDestroyed<GridView, View> (grd => {
				grd.EmptyView = txtViewMessage;
				return txtViewMessage;
			});
		}


		protected override void OnInitialized ()
		{
			base.OnInitialized ();

			// Default empty text; RefreshGrid or OnDataReceived may replace it later.
			txtViewMessage.Text = Translate.D ["DataSourceCategoryController_Empty"];

			if (ApplicationItem != null) {
				mlvo = ApplicationItem.ReadSerializedValue<CMSListContent> ("readSerializedModelListViewControllerObj", null);
				// The column count must be set here, before any cell is created, because
				// CreateItemView divides by it; a setting of "Grid" gives 4 columns and anything
				// else gives 3.
				numOfColumns = ApplicationItem [StringTable.Get (144435)] == "Grid" ? 4 : 3;
				grdViewCategories.SetNumColumns (numOfColumns);
			}
		}

		protected override void OnBeforeCacheLoad ()
		{
			// The loading indicator is started without waiting for it; HandleProductInfo relies on
			// mlvo, which OnInitialized has already filled.
			this.ShowLoadingAsync<object> (null, false).ConfigureAwait (false);
			HandleProductInfo ();
			base.OnBeforeCacheLoad ();
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			// Built here because it needs the root view and the grid; if the cache loaded before
			// the view existed, model is already set and the grid is filled at once.
			pullToRefresh = new PullToRefreshHelper (RootView, grdViewCategories, OnPullToRefresh, ApplicationItem.R);
			pullToRefresh.Enabled = CanRefresh;
			if (model != null)
				RefreshGrid ();
		}

		public override void OnResume ()
		{
			base.OnResume ();
			RegisterViewEvents ();
			// Pushes the stored flag to the helper created in OnViewCreated.
			CanRefresh = pullToRefreshEnabled;
			this.ShowLoadingAsync<object> (null, false).ConfigureAwait (false);
		}

		public override void OnPause ()
		{
			UnRegisterViewEvents ();
			base.OnPause ();
		}

		protected override void OnCacheLoaded (ICollection<CMSListContent> items)
		{
			base.OnCacheLoaded (items);
			// Copies the items into a list, which SetAdapter later hands to the adapter.
			model = items.ToList ();
		}

		#region Views

		private void HandleProductInfo ()
		{
			if (mlvo == null) {
				lnrProductInfo.Visibility = ViewStates.Gone;
				return;
			}

			// For "(3) Red wines" the title gets "Red wines" and the count label gets "(3)"; a
			// name without the prefix fails the match, so the whole name goes to the title and the
			// count is cleared.
			Match match = nameRegex.Match (mlvo.Name);

			if (match != null && match.Success && match.Groups.Count > 1) {
				TextView productName = txtTitle.Bind (match.Groups ["Caption"].Value ?? mlvo.Name, true);
				TextView productCount = txtLabelCount.Bind (match.Groups ["Count"].Value ?? string.Empty, true);
			} else {
				TextView productDesc = txtTitle.Bind (mlvo.Name, true);
				TextView productAdress = txtLabelCount.Bind (string.Empty, false);
			}

			TextView descText = txtLabel.Bind (mlvo.Description, true);

			// Both labels are shown or hidden according to whether their text is empty.
			txtLabel.ShowIfNotEmpty (txtLabel.Text);
			txtLabelCount.ShowIfNotEmpty (txtLabelCount.Text);
		}

		private void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The Id was put in the holder by BindItemView; it is compared as a string, and when
			// no item matches, HandleClick receives null and does nothing.
			string Id = ((GridViewHolder)e.View.Tag).Id.ToString ();

			HandleClick (model.FirstOrDefault (m => m.Id.ToString () == Id));
		}

		private void HandleClick (CMSListContent mvco)
		{
			if (mvco == null)
				return;

			// The sub-item is created once and reused; each click overwrites its caption, widget,
			// data object and dataSourceId before it is loaded.
			if (dataSourceItemController == null)
				dataSourceItemController = ApplicationItem.CreateSubItem (ApplicationItem.Caption, typeof (DataSourceItemController), true, null);

			ControllerInfo cloned = dataSourceItemController.Clone (null);
			dataSourceItemController.Caption = txtTitle.Text;
			dataSourceItemController.Widget = ApplicationItem.Widget;
			dataSourceItemController.DataObject = mvco.Id.ToString ();
			dataSourceItemController.Arguments ["dataSourceId"] = mvco.ExternalDataSourceID;

			LoadController (dataSourceItemController);
		}

		internal void RefreshGrid ()
		{
			if (disposed || destroyed || model == null || !IsViewAvailable)
				return;

			// The message text is replaced for an empty model, but the adapter is still set so the
			// grid shows its EmptyView.
			if (model.Count == 0) {
				TextView emptyText = txtViewMessage.Bind (Translate.D [StringTable.Get (201755)], false);
			}

			// The adapter is attached through MainThread.Execute because Android views must be
			// changed on the UI thread.
			MainThread.Execute (SetAdapter);
		}

		private void CreateItemView (ref View view)
		{
			if (disposed || destroyed)
				return;

			Logger.Verb (StringTable.Get (87004), view);
			ViewFinder finder = ViewFinder.For (view);
			var holder = new GridViewHolder ();
			holder.Image = finder.Find<DWImageView> (Resource.Id.imgDataSourceItem);
			holder.Image.ShowDefaultImage = true;
			// Integer maths: on a 1080 px wide screen with 3 columns, 1080 / 3 - 5 = 355 px for a
			// square image.
			int size = AppContext.Current.Resources.DisplayMetrics.WidthPixels / numOfColumns - 5;
			holder.Image.LayoutParameters = new LinearLayout.LayoutParams ((int)DroidUtil.ToPixels (size, ComplexUnitType.Px), (int)DroidUtil.ToPixels (size, ComplexUnitType.Px));
			// The holder is stored in the view's Tag so that BindItemView and HandleItemClick can
			// read it back.
			view.Tag = holder;
		}

		private void BindItemView (int position, View view, CMSListContent item)
		{
			if (disposed || destroyed)
				return;

			var holder = (GridViewHolder)view.Tag;
			holder.Id = item.Id;

			if (!string.IsNullOrEmpty (item.Url)) {
				string url = item.ContentUri ();
				try {
					// Turns ".../photo.ggp-150.jpg" into ".../photo" + ".ggp" + ".jpg" =
					// ".../photo.ggp.jpg"; if this throws, the exception is logged and the
					// unchanged url is used.
					if (url.Contains (".ggp-150.jpg")) {
						url = url.Remove (url.LastIndexOf (".ggp-150.jpg")) + ".ggp" + Path.GetExtension (url);
					}
				} catch (Exception ex) {
					ex.Debug (null, true, false);
				}
				holder.Image.ImageUrl = url;
			} else if (!string.IsNullOrEmpty (item.ImageId)) {
				holder.Image.ImageUrl = item.ImageId;
			}

			// Binding the last position asks for more items; for example, with 20 items, binding
			// position 19 calls LoadMore, while position 0 never does.
			if (position != 0 && gridAdapter != null) {
				if (gridAdapter.Count - 1 == position)
					LoadMore ();
			}
		}

		protected void OnDataReceived (string description)
		{
			// The disposed and destroyed flags are checked again on the main thread, since the
			// controller may be torn down before the posted action runs.
			MainThread.Execute (() => {
				if (!disposed && !destroyed) {
					TextView emptyText = txtViewMessage.NotDestroyed<TextView, TextView> (txt => txt.Bind (description, true));
				}
			});
		}

		protected void HandleFailedToLoad (object sender, System.EventArgs e)
		{
			if (disposed || destroyed)
				return;

			// The indicator is shown only when there is nothing to display yet.
			if (model == null || model.Count == 0)
				ShowActivityIndicator (null);
		}

		protected void HandleDataLoadedFromServer (object sender, System.EventArgs e)
		{
			if (disposed || destroyed)
				return;

			if (model == null || model.Count == 0)
				ShowActivityIndicator (null);

			// The handler removes itself after its first run; RegisterCacheEvents on the next
			// resume adds it back.
			CacheObtained -= HandleDataLoadedFromServer;
		}

		private void UnRegisterViewEvents ()
		{
			grdViewCategories.NotDisposed (grd => grd.ItemClick -= HandleItemClick);
			UnRegisterCacheEvents ();
		}

		private void RegisterViewEvents ()
		{
			// Removing first keeps repeated OnResume calls from stacking duplicate handlers;
			// removing a handler that is not attached has no effect in C#.
			UnRegisterViewEvents ();

			grdViewCategories.ItemClick += HandleItemClick;
			RegisterCacheEvents ();
		}

		protected void UnRegisterCacheEvents ()
		{
			CacheObtained -= HandleDataLoadedFromServer;
			FailedToObtainCache -= HandleFailedToLoad;
			CacheRefreshed -= HandleCacheRefreshed;
			UnhandledError -= HandleUnhandledError;
		}

		protected void RegisterCacheEvents ()
		{
			UnRegisterCacheEvents ();

			CacheObtained += HandleDataLoadedFromServer;
			FailedToObtainCache += HandleFailedToLoad;
			CacheRefreshed += HandleCacheRefreshed;
			UnhandledError += HandleUnhandledError;
		}

		#endregion

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
			txtTitle.SetTextColor (ApplicationItem.R.TitleColor);
			txtLabelCount.SetTextColor (ApplicationItem.R.SubscriptColor);
			txtLabel.SetTextColor (ApplicationItem.R.BodyColor);
			seperatorProduct.SetBackgroundColor (ApplicationItem.R.Colors [StringTable.Get (201822), "#7777ff"]);
			seperatorGrid.SetBackgroundColor (ApplicationItem.R.Colors [StringTable.Get (201822), "#7777ff"]);

			if (txtViewMessage != null) {
				txtViewMessage.ApplyLabelTheme (ApplicationItem.R, "");
				txtViewMessage.SetTextColor (ApplicationItem.R.BodyColor);
				txtViewMessage.SetBackgroundColor (ApplicationItem.R.Colors [StringTable.Get (124553)]);
			}
		}

		private void ShowLoadFailedMessage ()
		{
			OnDataReceived (Translate.D [StringTable.Get (201851)]);
		}

		private void SetAdapter ()
		{
			if (disposed)
				return;

			// The first call creates the adapter with the model and the cell callbacks; later
			// calls only replace its Items with the current model.
			if (gridAdapter == null) {
				gridAdapter = new GenericListAdapter<CMSListContent> (Context, Resource.Layout.DataSourceGridItem, model, CreateItemView, BindItemView);
				IListAdapter adapter = grdViewCategories.NotDestroyed<GridView, IListAdapter> (grd => {
					grd.Adapter = gridAdapter;
					return gridAdapter;
				});
				return;
			}

			if (!gridAdapter.IsDisposed ())
				gridAdapter.Items = model;
		}

		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in View.Tag; the IntPtr constructor
		/// lets the runtime wrap an existing Java instance.
		/// </summary>
		private sealed class GridViewHolder : global::Java.Lang.Object
		{
			public DWImageView Image;
			public Guid Id;

			public GridViewHolder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
			{
			}

			public GridViewHolder ()
			{
			}
		}
	}
}
