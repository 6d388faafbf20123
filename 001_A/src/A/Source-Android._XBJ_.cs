using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
namespace A {
	/// <summary>
	/// List fragment.
	/// </summary>
	[CJ("Lijst"), CJ("Lijst", 1), CJ("DataList"), HJ("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
	internal partial class XBJ:DataWidgetBase<Pelvedor.CMSListContent>, MK, KF, ICJ, XKD {
		EventHandler<UQJ> itemOpened;
		FL searchBar;
		ImageButton layoutSwitchButton;
		View mailButton;
		bool initialized;
		bool loadingHandlersAttached;
		MKJ displayedLayout;
		bool showFavoriteActive;
		bool showMailButton;
		bool showFavoriteInactive;
		internal const string ColumnsKey="Columns";
		internal const string ShowParentItemInHeaderKey="ShowParentItemInHeader";
		internal const string HeaderTemplateKey="HeaderTemplate";
		internal const string HeaderDataProviderIdKey="Header_DataProviderId";
		internal const string HeaderDataProviderTableIdKey="Header_DataProviderTableId";
		internal const string ItemTemplateKey="ItemTemplate";
		internal const string SortFieldsKey="SortFields";
		internal const string DistinctFieldKey="DistinctField";
		internal const string GroupAlphabeticallyKey="GroupAlphabetically";
		internal const string IndexFieldKey="IndexField";
		internal const string HeaderFieldKey="HeaderField";
		internal const string EmptyTextKey="EmptyText";
		internal const string DataTableIdKey="DataTableId";
		internal const string FilterExpressionKey="FilterExpression";
		internal const string SearchFieldsKey="SearchFields";
		internal const string SearchLookupFieldsKey="SearchLookupFields";
		internal const string IsListViewEnabledKey="IsListViewEnabled";
		internal const string IsMapViewEnabledKey="IsMapViewEnabled";
		internal const string PinFieldKey="PinField";
		internal const string IsCoverFlowViewEnabledKey="IsCoverFlowViewEnabled";
		internal const string CoverflowTitleFieldKey="Coverflow_TitleField";
		internal const string CoverflowImageFieldKey="Coverflow_ImageField";
		internal const string DefaultViewKey="DefaultView";
		internal const string EnableFeaturedItemsKey="EnableFeaturedItems";
		internal const string FeaturedItemsTemplateKey="FeaturedItemsTemplate";
		internal const string FeaturedItemsFilterKey="FeaturedItemsFilter";
		internal const string SkipListWithOneItemKey="SkipListWithOneItem";
		internal const string TemplateLayoutKey="TemplateLayout";
		internal const string DetailTemplateKey="DetailTemplate";
		protected MKJ activeLayout;
		LPJ contentManager;
		List<Pelvedor.Environment.DataListView> enabledViews;
		bool firstLoadHandled;
		bool reloadCheckEnabled;
		bool refreshRunning;
		protected HZD headerTemplate;
		protected HZD footerTemplate;
		protected Action<CMSListContent> itemAction;
		protected Func<CMSListContent, bool> itemFilter;
		bool followSelection;
		int favoriteButtonIndex=-1;
		int mailButtonIndex=-1;
		readonly List<MKJ> layouts=new List<MKJ>();
		public XBJ():base(2130903089, 2131493001) {
		}
		protected XBJ(IntPtr intPtr, Android.Runtime.JniHandleOwnership transfer):base(intPtr, transfer) {
		}
		/// <summary>
		/// Occurs when a single list item is opened directly.
		/// </summary>
		public event EventHandler<UQJ> EDD{
			// Lock-free subscribe: if another thread changed itemOpened between the read and the
			// CompareExchange, the loop retries with the newer delegate, so no concurrent
			// subscription is lost.
			add {
				var current=itemOpened;
				EventHandler<UQJ> expected;
				do {
					expected=current;
					var combined=(EventHandler<UQJ>)Delegate.Combine(expected, value);
					current=System.Threading.Interlocked.CompareExchange(ref itemOpened, combined, expected);
				}
				while((object)current != (object)expected);
			}
			// Same compare-and-swap retry as add, so a concurrent add or remove is never
			// overwritten.
			remove {
				var current=itemOpened;
				EventHandler<UQJ> expected;
				do {
					expected=current;
					var combined=(EventHandler<UQJ>)Delegate.Remove(expected, value);
					current=System.Threading.Interlocked.CompareExchange(ref itemOpened, combined, expected);
				}
				while((object)current != (object)expected);
			}
		}
		/// <summary>
		/// Gets a value indicating whether a search bar has been created.
		/// </summary>
		protected bool HasSearchBar{get{return searchBar!=null;}}
		/// <summary>
		/// Gets a value indicating whether this layout should display a toolbar.
		/// </summary>
		internal override bool IsSharingEnabled{get{return false;}}
		public override void OnViewCreated(View view, Bundle savedInstanceState) {
			// Nothing is set up when the view is missing; the base call below is skipped as well.
			if(AndroidExtensions.aje(view))return;
			layoutSwitchButton=((TS)this).FQJ<ImageButton>(2131493063);
			if(!AndroidExtensions.aje(layoutSwitchButton)) {
				layoutSwitchButton.Click+=OnLayoutSwitchClick;
				layoutSwitchButton.SetBackgroundDrawable(WE.G(2130837628));
				layoutSwitchButton.SetPadding(2, 2, 2, 2);
				layoutSwitchButton.SetScaleType(ImageView.ScaleType.CenterInside);
				// The switch button starts hidden and is shown by UpdateSwitchButton once more
				// than one layout exists.
				layoutSwitchButton.Visibility=ViewStates.Gone;
			}
			base.OnViewCreated(view, savedInstanceState);
		}
		public override void OnShow() {
			base.OnShow();
			AttachLoadingHandlers();
			// Layouts, search and templates are set up once. Later resumes only reload expired
			// content or refresh the existing layouts.
			if(!initialized) {
				initialized=true;
				SetupLayouts();
				if(!layouts.Any(V=>V.GetType()==typeof(WWJ))) {
					AndroidExtensions.R<ImageButton>(layoutSwitchButton, 10);
				}
				// The layout is only displayed when it differs from the one already shown, so a
				// view is never added twice.
				if(displayedLayout!=activeLayout) {
					displayedLayout=activeLayout;
					AndroidExtensions.DisplayAt(activeLayout, this, 2131493062, -1, -1, false, null);
				}
				ShowActivityIndicator(null);
				// Loading starts without being awaited; the activity indicator is hidden by the
				// loading handlers.
				ZJJ<object>(null, ShouldReload()).ConfigureAwait(false);
			}
			else if(IsContentExpired) {
				ContentManager.KX(true);
			}
			else {
				RefreshLayouts();
			}
			UpdateActionBarButtons();
		}
		public override void OnHide() {
			RemoveActionBarButtons();
			DetachLoadingHandlers();
			HideActivityIndicator();
			base.OnHide();
		}
		internal override void HandleDataTaskCompleted() {
			base.HandleDataTaskCompleted();
			HideActivityIndicator();
		}
		/// <summary>
		/// Adds the favorites and mail buttons to the action bar.
		/// </summary>
		void UpdateActionBarButtons() {
			if(!IsShown||AndroidExtensions.aje(AMActionBar))return;
			// Existing buttons are removed first so that repeated updates never add duplicate
			// buttons.
			RemoveActionBarButtons();
			if(showFavoriteActive) {
				VL=AndroidExtensions.X<View>(AMActionBar.AddButtonOfType(DWButtonType.FavoriteActive, new Action(TUJ), 34, favoriteButtonIndex), AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}
			else if(showFavoriteInactive) {
				VL=AndroidExtensions.X<View>(AMActionBar.AddButtonOfType(DWButtonType.FavoriteInactive, new Action(TUJ), 34, favoriteButtonIndex), AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}
			if(showMailButton)
				mailButton=AMActionBar.AddButtonOfType(DWButtonType.MailButton, new Action(ShareByMail), 34, mailButtonIndex);
		}
		/// <summary>
		/// Removes the favorites and mail buttons from the action bar and remembers their positions.
		/// </summary>
		void RemoveActionBarButtons() {
			if(!IsShown||AndroidExtensions.aje(AMActionBar))return;
			var home=GZ.HJ.X as ECJ;
			if(home!=null)
				home.PQJ();
			if(VL!=null)
				favoriteButtonIndex=CE.D(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)), favoriteButtonIndex);
			if(mailButton!=null)
				mailButtonIndex=CE.D(AMActionBar.RemoveButtonOfType(DWButtonType.MailButton), mailButtonIndex);
		}
		protected override void InitScript() {
			base.InitScript();
			if(footerTemplate!=null) {
				footerTemplate.W=Script;
			}
			if(headerTemplate!=null) {
				headerTemplate.W=Script;
			}
		}
		protected override void SetupFavoriteButtonInternal() {
			if(!VUJ)return;
			showFavoriteActive=ContentManager.ShowOnlyFavorites;
			// Exactly one of the two favorite button states is set, depending on whether only
			// favorites are shown.
			showFavoriteInactive=!ContentManager.ShowOnlyFavorites;
			showMailButton=MailEnabled;
			if(IsShown) {
				UpdateActionBarButtons();
			}
		}
		/// <summary>
		/// Opens a mail with the list content as HTML.
		/// </summary>
		void ShareByMail() {
			var html=BuildShareHtml();
			StartActivity(ZIJ.V(string.Empty, string.Empty, Android.Text.Html.FromHtml(html), string.Empty));
		}
		void OnLayoutSwitchClick(object sender, EventArgs e) {
			SwitchToNextLayout();
		}
		/// <summary>
		/// Places the search bar above the list.
		/// </summary>
		void ShowSearchBar(FL bar) {
			if(bar==null)
				return;
			searchBar=bar;
			bar.FQJ=SearchPlaceholder;
			var container=PT.FindViewById<FrameLayout>(2131493061);
			container.AddView(bar);
			container.Visibility=ViewStates.Visible;
		}
		Drawable GetLayoutIcon(Pelvedor.Environment.DataListView view, Color color) {
			switch(view) {
				case Pelvedor.Environment.DataListView.List:
					return WE.G(ApplicationItem.Style, 2130837635, color, EE.V(color, 0.45f));
				case Pelvedor.Environment.DataListView.Map:
					return WE.G(ApplicationItem.Style, 2130837636, color, EE.V(color, 0.45f));
				case Pelvedor.Environment.DataListView.Graph:
					return WE.G(ApplicationItem.Style, 2130837631, color, EE.V(color, 0.45f));
				case Pelvedor.Environment.DataListView.CoverFlow:
					return WE.G(ApplicationItem.Style, 2130837630, color, EE.V(color, 0.45f));
				default :
					return null;
			}
		}
		/// <summary>
		/// Add OnContentLoading and OnContentLoaded delegates
		/// </summary>
		protected void AttachLoadingHandlers() {
			// Guarded by a flag so that repeated resumes never subscribe the handlers twice.
			if(loadingHandlersAttached)
				return;
			loadingHandlersAttached=true;
			OT+=OnContentLoading;
			CT+=OnContentLoaded;
			if(ContentManager!=null) {
				ContentManager.PJD+=OnLoadDataCompleted;
				ContentManager.VUD+=OnListReady;
			}
		}
		/// <summary>
		/// Remove OnContentLoading and OnContentLoaded delegates
		/// </summary>
		protected void DetachLoadingHandlers() {
			if(!loadingHandlersAttached)
				return;
			loadingHandlersAttached=false;
			OT-=OnContentLoading;
			CT-=OnContentLoaded;
			if(ContentManager!=null) {
				ContentManager.PJD-=OnLoadDataCompleted;
				ContentManager.VUD-=OnListReady;
			}
		}
		void OnContentLoaded(object sender, EventArgs e) {
			HideActivityIndicator();
		}
		void OnContentLoading(object sender, EventArgs e) {
			HideActivityIndicator();
		}
		void OnListReady(object o) {
			HideActivityIndicator();
		}
		void OnLoadDataCompleted() {
			HideActivityIndicator();
		}
		/// <summary>
		/// Gets or sets a value indicating whether a list with a single item opens that item directly.
		/// </summary>
		internal bool SkipListWithOneItem{get{return LJ.Z(UTD.V(this[KNU.D(251705)], KNU.D(15060)));}set{this[KNU.D(251705)]=value.ToString();}}
		/// <summary>
		/// Gets or sets a value indicating whether searching is enabled.
		/// </summary>
		internal bool SearchEnabled{get{
				// When the flag is off, search is still enabled as long as search fields are
				// configured. Without search fields it depends only on whether lookup fields are
				// set.
				if(!LJ.Z(this[KNU.D(251744)])) {
					if(string.IsNullOrWhiteSpace(SearchFields))
						return !string.IsNullOrWhiteSpace(SearchLookupFields);
				}
				return true;
			}set{this[KNU.D(251744)]=value.ToString();}}
		/// <summary>
		/// Gets or sets a value indicating whether the parent's template is used when no item template is set.
		/// </summary>
		internal bool InheritItemTemplate{get{return LJ.Z(this[KNU.D(251769)]);}set{this[KNU.D(251769)]=value.ToString();}}
		/// <summary>
		/// Gets or sets the text shown when the list is empty.
		/// </summary>
		internal string EmptyText{get{return UTD.V(this[KNU.D(251814)], XU.U[KNU.D(251833)]);}set{this[KNU.D(251814)]=value;
				var list=GetLayout(Pelvedor.Environment.DataListView.List) as QWJ;
				if(list!=null)
					list.FQJ=value;
				var coverFlow=GetLayout(Pelvedor.Environment.DataListView.CoverFlow) as HKJ;
				if(coverFlow!=null)
					coverFlow.cc_=value;
			}}
		/// <summary>
		/// Gets the placeholder text of the search bar.
		/// </summary>
		internal string SearchPlaceholder{get{return UTD.V(this[KNU.D(28963)], XU.U[KNU.D(28348)]);}}
		/// <summary>
		/// Gets the fields that are searched.
		/// </summary>
		internal string SearchFields{get{return this[KNU.D(251884)];}}
		/// <summary>
		/// Gets the lookup fields that are searched.
		/// </summary>
		internal string SearchLookupFields{get{return this[KNU.D(251909)];}}
		/// <summary>
		/// Gets the field list passed on to the content manager.
		/// </summary>
		internal string FieldList{get{return this[KNU.D(68133)];}}
		/// <summary>
		/// Gets a value indicating whether the mail button is shown.
		/// </summary>
		internal bool MailEnabled{get{return LJ.Z(this[KNU.D(251946)]);}}
		/// <summary>
		/// Gets the data table (web service) of the list.
		/// </summary>
		internal QRJ DataTable{get{var id=LJ.aem(ApplicationItem[KNU.D(199656)]);if(id.HasValue)return RCD.MitaDex.VJ.amp(id.Value);return null;}}
		/// <summary>
		/// Gets the content manager (supports search, sort, etc)
		/// </summary>
		/// <value>The content manager.</value>
		internal virtual LPJ ContentManager{get{
			if(this.contentManager==null) {
				// The manager is created lazily. If the base does not supply an LPJ, a bare one is
				// created and a message is logged.
				if(qv == null)
					qv=YUJ<ACD>();
				this.contentManager=qv as LPJ;
				if(this.contentManager==null) {
					this.contentManager=new LPJ {
	ApplicationItem=ApplicationItem
	};
					IU.O(KNU.D(251969), new object[]{ApplicationItem.Widget});
				}
			}
			return contentManager;
		}}
		/// <summary>
		/// Gets the default layout.
		/// </summary>
		internal Pelvedor.Environment.DataListView DefaultView{get{return(Pelvedor.Environment.DataListView)Enum.ToObject(typeof(Pelvedor.Environment.DataListView), LJ.aen(this[KNU.D(252068)]));}}
		/// <summary>
		/// Gets the selectable layouts.
		/// </summary>
		/// <value>The list of layout identifiers.</value>
		internal List<Pelvedor.Environment.DataListView> EnabledViews{get {
				if(enabledViews==null) {
					var views=new List<Pelvedor.Environment.DataListView>();
					views=JTD.V(views, LJ.Z(this[KNU.D(252091)]), Pelvedor.Environment.DataListView.List);
					views=JTD.V(views, LJ.Z(this[KNU.D(252126)]), Pelvedor.Environment.DataListView.Map);
					views=JTD.V(views, LJ.Z(this[KNU.D(252159)]), Pelvedor.Environment.DataListView.Graph);
					views=JTD.V(views, LJ.Z(this[KNU.D(252196)]), Pelvedor.Environment.DataListView.CoverFlow);
					views=JTD.V(views, LJ.Z(this[KNU.D(252241)]), Pelvedor.Environment.DataListView.JavaScript);
					// Flags set per view take precedence over the list setting below, and the
					// result is cached for the fragment's lifetime.
					if(views.Count>0) {
						enabledViews=views;
						return enabledViews;
					}
					// Used only when none of the per-view flags is set. The setting is split on
					// the separator and each part is parsed as an enum name; Enum.Parse throws on
					// an unknown name. Duplicates are dropped while the order is kept.
					enabledViews=UTD.V(this[KNU.D(187933)], KNU.D(13828)).Split(new[]{KNU.D(89093)}, StringSplitOptions.RemoveEmptyEntries)
.Select(V=>(Pelvedor.Environment.DataListView)Enum.Parse(typeof(Pelvedor.Environment.DataListView), V))
.Distinct().ToList();
				}
				return enabledViews;
			}}
		/// <summary>
		/// Executed when a user selects a list content item in the scrolllist
		/// </summary>
		/// <param name="item">Selected item</param>
		protected virtual void SelectItem(CMSListContent item) {
			SelectItem(item, null, true);
		}
		/// <summary>
		/// Responds to a item press.
		/// </summary>
		/// <param name="item">Item.</param>
		protected virtual void SelectItem(CMSListContent item, YCD customRule, bool openDetail) {
			if(Script!=null) {
				// The script's selection event runs before the item opens, and SelectedItem is set
				// so the script can read it.
				if(Script.HasEvent(KNU.D(44003), KNU.D(44501))) {
					SelectedItem=item;
					Script.ExecuteEvent(KNU.D(44003), KNU.D(44501), null, 0);
				}
			}
			var record=GetItemClickRecord(item, customRule);
			// Nothing opens when no record can be built, for example for a null item or when there
			// are no children.
			if(record!=null) {
				KB.V(record, false);
				MUJ(record, openDetail);
			}
		}
		/// <summary>
		/// Return the data record to open when an item is clicked on.
		/// </summary>
		/// <param name="item">Selected Cms list content item.</param>
		/// <param name="customRule">Key Value pairs copied into the record's arguments</param>
		protected virtual ApplicationItem GetItemClickRecord(CMSListContent item, YCD customRule) {
			if(item==null) {
				IU.VD(KNU.D(252282), Array.Empty<object>());
				return null;
			}
			ApplicationItem.KeyValue=item.Name;
			// Client-only children are removed from the application item itself, not just skipped,
			// so the count below sees only real children.
			ApplicationItem.Children.RemoveAll(V=>V.IsClientOnly);
			Type type=null;
			// No children means nothing opens. One child opens its own controller type, and
			// several children open PDD instead.
			switch(ApplicationItem.Children.Count) {
				case 0:
					return null;
				case 1:
					type=ApplicationItem.Children.First().ControllerType;
					break;
				default :
					type=typeof(PDD);
					break;
			}
			if(ContentManager.FQJ==null) {
				return null;
			}
			var record=XFD.X(ApplicationItem, ContentManager.FQJ, item, type);
			if(record==null) {
				return null;
			}
			if(customRule!=null) {
				foreach(var rule in customRule) {
					// Custom rule values overwrite any argument already present under the same
					// key.
					record.Arguments[rule.Key]=rule.Value;
				}
			}
			if(record.ControllerType==typeof(QPJ)) {
				// The value is only filled in when it is still blank, so a value set earlier is
				// kept.
				if(string.IsNullOrWhiteSpace(record[KNU.D(45923)])) {
					record[KNU.D(45923)]=ApplicationItem.FindFirst(KNU.D(120634), new ApplicationItem[]{ApplicationItem});
				}
			}
			WAD.V(record, KNU.D(218860), ApplicationItem[KNU.D(218860)], true);
			WAD.V(record, KNU.D(218887), ApplicationItem[KNU.D(218887)], true);
			return record;
		}
		/// <summary>
		/// Add the available ListLayouts that need to be enabled
		/// </summary>
		protected virtual void SetupLayouts() {
			VTD.V(this[KNU.D(120782)], new Action<string>(SetTemplateValue));
			CreateLayouts();
			SetupSearch();
			SetupTemplates();
			LoadFeaturedItemsAsync();
			ST+=EnableReloadCheck;
			foreach(var layout in layouts) {
				layout.ItemSelected=SelectItem;
				layout.PullToRefreshHandler=ReloadContent;
			}
		}
		/// <summary>
		/// Reloads the content and waits until it has been loaded.
		/// </summary>
		protected virtual Task ReloadAndWaitAsync() {
			return Task.Run(new Action(ReloadAndWait));
		}
		/// <summary>
		/// Loads the featured item shown in the header.
		/// </summary>
		protected virtual Task LoadFeaturedItemsAsync() {
			return Task.Run(new Action(LoadFeaturedItems));
		}
		/// <summary>
		/// Occurs when the featured data has been loaded.
		/// </summary>
		protected virtual void OnFeaturedDataLoaded(object sender, KGJ e) {
			var webservice=sender as QRJ;
			if(webservice!=null) {
				// The handler is one-shot and is detached before the item is shown.
				webservice.BG-=OnFeaturedDataLoaded;
				ShowFeaturedItem(webservice);
			}
		}
		/// <summary>
		/// Shows the featured item in the header template.
		/// </summary>
		protected virtual void ShowFeaturedItem(QRJ webservice) {
			if(webservice==null)
				return;
			var result=webservice.Result;
			if(result==null)
				return;
			var field=LJ.aem(this[KNU.D(252313)]);
			if(field.HasValue&&headerTemplate!=null) {
				var featured=result.GetProperty(field.Value.ToString()) as XND;
				if(featured!=null) {
					// The header template is updated on the UI thread.
					MM.ND(new Action(()=>headerTemplate.W(featured.First, false)));
				}
			}
		}
		/// <summary>
		/// Gets the content list manager for the specifed list layout type.
		/// </summary>
		/// <param name="type">List layout type.</param>
		internal MKJ GetLayout(Pelvedor.Environment.DataListView type) {
			return layouts.FirstOrDefault(V=>V.VNJ==type);
		}
		/// <summary>
		/// Gets a value indicating whether the loaded content is older than five minutes and may be reloaded.
		/// </summary>
		protected bool IsContentExpired{get {
				var webservice=DataTable;
				if(webservice!=null) {
					// Expiry is only considered after EnableReloadCheck has run and a content
					// manager exists.
					if(reloadCheckEnabled&&contentManager!=null) {
						if(contentManager.DRJ!=DateTime.MinValue) {
							// Content counts as expired five minutes after its last load; a load
							// at minute 0 expires from just past minute 5. DateTime.MinValue means
							// nothing has loaded yet, so it never expires.
							if(contentManager.DRJ.AddMinutes(5)<DateTime.Now) {
								return false==RCD.JCD.H.H(webservice);
							}
						}
					}
				}
				return false;
			}}
		/// <summary>
		/// Creates the header and footer templates.
		/// </summary>
		/// <returns><c>true</c>, if a template is available, <c>false</c> otherwise.</returns>
		protected virtual bool SetupTemplates() {
			// Runs once; CreateScriptScope calls it again, and existing templates are then reused.
			if(headerTemplate!=null||footerTemplate!=null)
				return true;
			var templateName=this[KNU.D(252366)];
			XZD header, footer;
			if(string.IsNullOrEmpty(templateName)) {
				// Without its own header template, the name is built from the parent's template
				// value, but only when inheriting is enabled.
				if(InheritItemTemplate) {
					var parent=XFD.X(ApplicationItem, typeof(XBJ), false);
					if(parent!=null) {
						templateName=string.Format(KNU.D(252395), parent[KNU.D(17423)]);
					}
				}
			}
			// The header and footer names are read from separate settings; either one may be
			// missing.
			header=string.IsNullOrEmpty(templateName) ? null : HZD.VD(templateName);
			templateName=this[KNU.D(252573)];
			footer=string.IsNullOrEmpty(templateName) ? null : HZD.VD(templateName);
			if(header!=null||footer!=null) {
				CreateTemplates(header, footer);
				object context=((TS)this).FQJ;
				if(headerTemplate!=null)
					headerTemplate.W(context, false);
				if(footerTemplate!=null)
					footerTemplate.W(context, false);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Checks and initializes the list of ListLayouts for the list
		/// </summary>
		void CreateLayouts() {
			// With no enabled views a single list layout is used and the switch button stays
			// hidden.
			if(EnabledViews.Count==0) {
				AddListLayout();
				activeLayout=layouts.FirstOrDefault(V=>V.VNJ==Pelvedor.Environment.DataListView.List);
				UpdateSwitchButton();
				return;
			}
			foreach(var view in EnabledViews) {
				switch(view) {
					case Pelvedor.Environment.DataListView.Map:
						AddMapLayout();
						break;
					case Pelvedor.Environment.DataListView.Graph:
						AddGraphLayout();
						break;
					case Pelvedor.Environment.DataListView.CoverFlow:
						AddCoverFlowLayout();
						break;
					case Pelvedor.Environment.DataListView.JavaScript:
						AddJavaScriptLayout();
						break;
					case Pelvedor.Environment.DataListView.Pager:
						AddPagerLayout();
						break;
					default :
						AddListLayout();
						break;
				}
			}
			// The configured default view is preferred. If it is not among the enabled views, the
			// first created layout is used.
			activeLayout=layouts.FirstOrDefault(IsDefaultLayout) ?? layouts.FirstOrDefault();
			UpdateSwitchButton();
		}
		QRJ FindWebservice(Guid webrecordGuid) {
			if(object.Equals(Guid.Empty, webrecordGuid))return null;
			var info=BJJ.bc_.C<YQJ>().C;
			if(info!=null) {
				return info.Webservices.FirstOrDefault(V=>V.OR==webrecordGuid);
			}
			IU.VD(KNU.D(252602), new object[]{
webrecordGuid
});
			return null;
		}
		/// <summary>
		/// Adds a search bar for the searchable parameters of the data table or for the configured search fields.
		/// </summary>
		protected virtual void SetupSearch() {
			if(HasSearchBar)return;
			var webservice=FindWebservice(LJ.ael(this[KNU.D(199656)]));
			if(webservice!=null) {
				// Searchable data-table parameters take precedence over the configured search
				// fields.
				var parameters=webservice.OR.Where(V=>V.IsSearchable).ToList();
				if(parameters.Count>0) {
					AddParameterSearchBar(webservice, parameters);
					return;
				}
			}
			if(!SearchEnabled||string.IsNullOrEmpty(SearchFields)&&string.IsNullOrEmpty(SearchLookupFields))
				return;
			var fields=(SearchFields ?? string.Empty).Split(new[]{KNU.D(89093)}, StringSplitOptions.RemoveEmptyEntries);
			if(fields.Any(V => V.Trim().StartsWith(KNU.D(578988), StringComparison.OrdinalIgnoreCase)) && webservice != null) {
				// Field names carrying the parameter prefix are matched against parameter names
				// ignoring case.
				var names = fields.Select(V => V.Trim()).Select(V => V.IndexOf(KNU.D(578988), StringComparison.OrdinalIgnoreCase)>=0 ? V.Substring(KNU.D(578988).Length) : V).ToList();
				var parameters = webservice.OR.Where(V => names.Contains(V.Name, StringComparer.OrdinalIgnoreCase)).ToList();
				if(parameters != null) {
					if(parameters.Count>0) {
						AddParameterSearchBar(webservice, parameters);
						return;
					}
				}
			}
			AddSearchBar();
		}
		/// <summary>
		/// Toggles showing only favorites.
		/// </summary>
		protected override void UpdateFavoriteStatus() {
			if(ContentManager!=null) {
				ContentManager.ShowOnlyFavorites=!ContentManager.ShowOnlyFavorites;
				LUJ();
			}
			RefreshLayouts();
		}
		/// <summary>
		/// Gets the manager.
		/// </summary>
		/// <returns>The manager.</returns>
		protected override T FindDataSource<T>() {
			var result=base.FindDataSource<T>();
			var manager=(object)result as LPJ;
			if(manager!=null) {
				manager.ApplicationItem=ApplicationItem;
				ApplyFieldList(manager, ApplicationItem);
				ApplyGroupField(manager, ApplicationItem);
				ApplyGrouping(manager, ApplicationItem);
				// Stores the configured manager, so the ContentManager getter returns this
				// instance from now on.
				contentManager=manager;
			}
			return result;
		}
		MKJ GetNextLayout() {
			// Returns null when nothing is active or no layouts exist. Otherwise it cycles through
			// the layouts: with three layouts, index 2 wraps to index 0.
			if(activeLayout==null||layouts.Count<1) {
				IU.W(KNU.D(252685), Array.Empty<object>());
				return null;
			}
			if(layouts.Count==1) {
				return activeLayout;
			}
			var index=layouts.IndexOf(activeLayout);
			if(index<layouts.Count-1)
				return layouts[index+1];
			return layouts[0];
		}
		void RequestRefresh() {
			RefreshLayouts();
		}
		/// <summary>
		/// Fills all layouts with the current content in the background.
		/// </summary>
		protected Task RefreshLayouts() {
			// Returns null rather than a task when a refresh is already queued or running, so
			// callers must not await the result without a null check.
			if(refreshRunning)return null;
			refreshRunning=true;
			var task=Task.Run(new Action(UpdateLayouts));
			task.ConfigureAwait(false);
			return task;
		}
		/// <summary>
		/// Determines whether the content must be reloaded from the data table.
		/// </summary>
		protected virtual bool ShouldReload() {
			var webservice=DataTable;
			if(webservice!=null) {
				if(webservice.OR) {
					return true;
				}
			}
			if(webservice!=null) {
				if(webservice.OR.HasValue) {
					// Intervals of five seconds or less are ignored. With a 60-second interval and
					// a last load 90 seconds ago, 90 > 60 and the content reloads.
					if(webservice.OR.Value.TotalSeconds>5) {
						if((DateTime.Now-RCD.JCD.H.C(webservice)).TotalSeconds>webservice.OR.Value.TotalSeconds) {
							return true;
						}
					}
				}
			}
			// Parameter-bound data is reloaded when no item matched by HasSameDataTable shares
			// this data table, except during a live-view session.
			if(!WAD.V(ApplicationItem, new Func<ApplicationItem, bool>(HasSameDataTable))&&webservice!=null) {
				if(webservice.OR.Any(V=>V.IsParameterBound)) {
					return !RCD.InLiveviewSession;
				}
			}
			return false;
		}
		internal override void HandleDataTaskFailed() {
			base.HandleDataTaskFailed();
		}
		void OnSearchError(object error) {
			var exception=error as Exception;
			if(exception!=null) {
				IU.H(exception);
			}
			RefreshLayouts();
		}
		void OnSearchText(string text) {
			RefreshLayouts();
		}
		void Refresh() {
			RefreshLayouts();
		}
		/// <summary>
		/// Occurs after loading the item source
		/// </summary>
		protected override void SetDataSource(ICollection<CMSListContent> DataSource) {
			base.SetDataSource(DataSource);
			RefreshLayouts();
		}
		/// <summary>
		/// Changes the next listLayout and makes it active
		/// </summary>
		protected void SwitchToNextLayout() {
			var next=GetNextLayout();
			if(next!=null) {
				var previous=activeLayout;
				activeLayout=next;
				ShowActiveLayout(previous);
				// After switching, the button shows the icon of the layout that would follow, not
				// of the current one.
				var following=GetNextLayout();
				if(following!=null) {
					UpdateSwitchButton(true, following.VNJ);
				}
				return;
			}
		}
		/// <summary>
		/// Shows the button for switching to the next layout when there is more than one layout.
		/// </summary>
		void UpdateSwitchButton() {
			if(layouts.Count > 1) {
				var next=GetNextLayout();
				if(!AndroidExtensions.J((Java.Lang.Object)next)) {
					UpdateSwitchButton(true, next.VNJ);
					return;
				}
			}
			UpdateSwitchButton(false, Pelvedor.Environment.DataListView.List);
		}
		/// <summary>
		/// Gets the HTML.
		/// </summary>
		/// <returns>The HTML.</returns>
		protected string BuildShareHtml() {
			// Each template match in the mail text is replaced by the favorites rendered through
			// that expression.
			var html=Regex.Replace(this[KNU.D(252762)] ?? string.Empty, KNU.D(252779), EvaluateTemplate);
			if(html==null)
				html=string.Empty;
			return html.Replace(KNU.D(2754), "");
		}
		void AddMapLayout() {
			layouts.Add(new WWJ(ContentManager) {
				RetainInstance=true
			});
		}
		void AddListLayout() {
			var list=new QWJ(ContentManager, headerTemplate, footerTemplate) {
				TemplatePropertyName=KNU.D(17423)
			};
			list.FQJ=EmptyText;
			list.RetainInstance=true;
			list.TopImage=air();
			list.IsIndexerEnabled=LJ.Z(this[new string[]{KNU.D(252898), KNU.D(252931)}]) ||
			!string.IsNullOrWhiteSpace(this[KNU.D(252954)]) ||
			!string.IsNullOrWhiteSpace(this[KNU.D(252975)]);
			layouts.Add(list);
		}
		void AddGraphLayout() {
			layouts.Add(new PKJ(ContentManager) {
				RetainInstance=true
			});
		}
		void AddCoverFlowLayout() {
			layouts.Add(new HKJ(ContentManager) {
				RetainInstance=true, cc_=EmptyText
			});
		}
		void AddJavaScriptLayout() {
			layouts.Add(new DWJ(ContentManager) {
				RetainInstance=true
			});
		}
		void AddPagerLayout() {
			layouts.Add(new VPJ(ContentManager) {
				RetainInstance=true, TemplatePropertyName=KNU.D(17423)
			});
		}
		void CreateTemplates(XZD header, XZD footer) {
			if(header!=null) {
				headerTemplate=BQ.Y(header, ((TS)this).FQJ, (View)null, ((TS)this).FQJ, this);
				if(activeLayout is QWJ) {
					(activeLayout as QWJ).FQJ=headerTemplate;
				}
			}
			if(footer!=null) {
				footerTemplate=BQ.Y(footer, ((TS)this).FQJ, (View)null, ((TS)this).FQJ, this);
				if(activeLayout is QWJ) {
					(activeLayout as QWJ).SQJ=footerTemplate;
				}
			}
		}
		/// <summary>
		/// Opens the only item of the list directly.
		/// </summary>
		/// <param name="item">Content item.</param>
		void OpenSingleItem(CMSListContent item) {
			try {
				var record=GetItemClickRecord(item, null);
				if(record!=null) {
					record=MM.agw(record);
					// The copied record keeps this item's value so that the opened item is tied to
					// it.
					record.Style.N=ApplicationItem.Style.N;
					try {
						// An exception thrown by an itemOpened handler refreshes the list, so the
						// list is shown instead of the item.
						CE.V<UQJ>(itemOpened, this, () => new UQJ(ApplicationItem, record));
					}
					catch {
						RefreshLayouts();
					}
				}
			}
			catch(Exception ex) {
				IU.O(ex);
			}
		}
		void AddSearchBar() {
			if(ContentManager.FQJ==null||searchBar!=null) {
				IU.H(KNU.D(252998), Array.Empty<object>());
				return;
			}
			MM.ND(new Action(CreateSearchBar));
		}
		/// <summary>
		/// Adds a search bar bound to the first searchable parameter of the data table.
		/// </summary>
		void AddParameterSearchBar(QRJ webservice, List<WSInputParameter> parameters) {
			if(parameters.Count>0) {
				// Only the first matching parameter is bound. Its current value is used, or its
				// default value when that is null.
				searchBar=new FL(((TS)this).FQJ, ApplicationItem.Style);
				var bar=searchBar;
				object value=parameters.FirstOrDefault().Value;
				if(value==null)
					value=parameters.FirstOrDefault().DefaultValue;
				bar.SQJ=LJ.aeo(value);
				searchBar.FQJ.ParameterBinding=parameters.FirstOrDefault();
				// Searching re-executes the data table with the bound parameter instead of
				// filtering locally.
				searchBar.WX+=() => webservice.Execute();
			}
			ShowSearchBar(searchBar);
		}
		void ShowActiveLayout(MKJ previous) {
			if(displayedLayout!=activeLayout) {
				if(!AndroidExtensions.J(this)) {
					displayedLayout=activeLayout;
					AndroidExtensions.DisplayAt(activeLayout, this, 2131493062, -1, -1, false, null);
				}
			}
		}
		/// <summary>
		/// Changes button visability (map button and list button) based on next layout
		/// </summary>
		/// <param name="visible">Value.</param>
		void UpdateSwitchButton(bool visible, Pelvedor.Environment.DataListView layoutValue) {
			if(AndroidExtensions.aje(layoutSwitchButton))
				return;
			if(visible) {
				var icon=GetLayoutIcon(layoutValue, EE.V(Color.Black, 0.8f));
				if(!AndroidExtensions.J(icon)) {
					layoutSwitchButton.SetImageDrawable(icon);
				}
				layoutSwitchButton.Visibility=ViewStates.Visible;
				return;
			}
			layoutSwitchButton.Visibility=ViewStates.Gone;
		}
		/// <summary>
		/// Actially applies new theme to all list layouts
		/// </summary>
		public override void ApplyTheme() {
			base.ApplyTheme();
			foreach(var li in layouts) {
				li.ApplyTheme();
			}
		}
		/// <summary>
		/// Gets a value indicating whether children are available.
		/// </summary>
		public bool ARJ {get {
				if(layouts!=null) {
					// Children count only when at least one layout reports that it can show them.
					if(layouts.Any(V=>V is XKD?((V as XKD).ARJ):false))
						return ApplicationItem.Children.Count>0;
				}
				return false;
			}}
		/// <summary>
		/// Gets or sets a value indicating whether the layouts follow the focused item.
		/// </summary>
		public bool TRJ {get{return followSelection;}
			set {
				// The value is passed on to every layout that supports it, so all layouts follow
				// the selection together.
				followSelection=value;
				foreach(var layout in layouts) {
					if(layout is XKD) {
						(layout as XKD).TRJ=value;
					}
				}
			}}
		/// <summary>
		/// Groups the content by the configured field.
		/// </summary>
		/// <param name="manager">Content manager.</param>
		/// <param name="item">Item.</param>
		internal static void ApplyGroupField(LPJ manager, ApplicationItem item) {
			THD.V(KNU.D(253103), manager);
			THD.V(KNU.D(107417), item);
			var field=item[KNU.D(252975)];
			if(string.IsNullOrEmpty(field))
				return;
			manager.GroupByExpression=V => {
				var group=LJ.aeo(V.GetValue(field));
				// Items with an empty value are grouped under a localized label instead of an
				// empty group.
				if(string.IsNullOrEmpty(group))
					group=XU.U[KNU.D(304267)];
				return ZTD.G(group);
			};
		}
		/// <summary>
		/// Sets the distinct field and, when configured, the grouping expression.
		/// </summary>
		/// <param name="manager">Content manager.</param>
		/// <param name="item">Item.</param>
		internal static void ApplyGrouping(LPJ manager, ApplicationItem item) {
			THD.V(KNU.D(253103), manager);
			THD.V(KNU.D(107417), item);
			manager.DistinctField=item[KNU.D(253130)];
			bool grouped;
			// Grouping is on when grouping alphabetically is enabled or when either the index
			// field or the header field is set.
			if(!LJ.Z(item[KNU.D(252931)]) && string.IsNullOrEmpty(item[KNU.D(252975)]))
				grouped=!string.IsNullOrEmpty(item[KNU.D(252954)]);
			else
				grouped=true;
			if(grouped) {
				var field=UTD.V(item[KNU.D(252954)], item[KNU.D(252975)]);
				if(string.IsNullOrEmpty(field)) {
					IU.H(KNU.D(253157), Array.Empty<object>());
					return;
				}
				var useIndexLetters=LJ.Z(UTD.V(item[KNU.D(253252)], KNU.D(15060)));
				manager.GroupByExpression=V => {
					string group=null;
					var value=V.GetValue(field);
					// List values have no single label, so those items are grouped under an empty
					// string.
					if(value is List<object>) {
						group=string.Empty;
					}
					else
						group=LJ.aeo(value);
					if(!useIndexLetters)
						return group;
					return QWJ.SQJ(group);
				};
			}
		}
		/// <summary>
		/// Passes the configured field list to the content manager.
		/// </summary>
		/// <param name="manager">Content manager.</param>
		/// <param name="item">Item.</param>
		internal static void ApplyFieldList(LPJ manager, ApplicationItem item) {
			THD.V(KNU.D(253103), manager);
			THD.V(KNU.D(107417), item);
			// The field list accepts either of two separators; empty entries are dropped, so an
			// empty setting passes no fields.
			var fields=UTD.V(item[KNU.D(68133)], string.Empty).Split(new[]{KNU.D(89093), KNU.D(4046)}, StringSplitOptions.RemoveEmptyEntries);
			manager.RQJ(fields);
		}
		/// <summary>
		/// Selects the first item of the list.
		/// </summary>
		static void SelectFirstItem(XBJ fragment, YCD customRule, bool openDetail) {
			var groups=fragment.ContentManager.XQJ();
			// Groups are flattened in order, so the first item of the first non-empty group is
			// selected.
			var first=groups.SelectMany(V => V).FirstOrDefault();
			if(first != null)
				fragment.SelectItem(first, customRule, openDetail);
		}
		internal override Scope CreateScriptScope() {
			// Setting up the templates here makes sure the footer exists before the script scope
			// wraps it.
			if(SetupTemplates())
				return new BZD(base.CreateScriptScope(), footerTemplate);
			return base.CreateScriptScope();
		}
		[BJ("Filter", false)]
		internal static string GetScriptFilter(ApplicationItem item) {
			THD.V(KNU.D(46518), item);
			return item[KNU.D(99604)];
		}
		[BJ("Filter", true)]
		internal static void SetScriptFilter(ApplicationItem item, string value) {
			THD.V(KNU.D(46518), item);
			item[KNU.D(99604)]=value;
		}
		/// <summary>
		/// Returns the list's items as script data.
		/// </summary>
		/// <param name="item">Item.</param>
		[EJ("DataList")]
		[BJ("DataList", false)]
		internal static XND GetScriptDataList(ApplicationItem item) {
			THD.V(KNU.D(46518), item);
			// Returns null when there is no manager, no groups or no data definition.
			var manager=Pelvedor.Widgets.DataList.DLExtensions.D(item);
			if(manager!=null) {
				var groups=manager.XQJ();
				if(groups!=null) {
					var definition=manager.FQJ;
					if(definition!=null) {
						var items=groups.SelectMany(V=>V).ToList();
						return XFD.X(definition, items);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Focuses the layouts on the given item.
		/// </summary>
		/// <param name="item">Context to focus lists on</param>
		internal override void UpdateSelectedItem(object item) {
			// Layouts are only moved to the item when following the selection is enabled and the
			// item is list content.
			if(TRJ) {
				if(item is CMSListContent) {
					foreach(var layout in layouts) {
						if(layout is MPJ) {
							(layout as MPJ).V(item as CMSListContent);
						}
					}
				}
			}
		}
		void DetachSwitchButton(ImageButton button) {
			button.Click -= OnLayoutSwitchClick;
		}
		void AttachTc(TC control) {
			control.MN+=SQJ;
		}
		void DetachTc(TC control) {
			control.MN-=SQJ;
		}
		void SetTemplateValue(string value) {
			this[KNU.D(17423)]=value;
		}
		void EnableReloadCheck(object sender, EventArgs e) {
			reloadCheckEnabled=true;
		}
		void ReloadContent() {
			ContentManager.KX(true);
		}
		void ReloadAndWait() {
			var loaded=new ManualResetEvent(false);
			QCD onLoadCompleted=null;
			// Each handler removes itself, so a later load does not signal this finished wait
			// again.
			onLoadCompleted=() => {
				ContentManager.PJD-=onLoadCompleted;
				loaded.Set();
			};
			NFD onListReady=null;
			onListReady=V => {
				ContentManager.VUD-=onListReady;
				loaded.Set();
			};
			ContentManager.PJD+=onLoadCompleted;
			ContentManager.VUD+=onListReady;
			ContentManager.KX(true);
			// Waits for whichever of the two events comes first, and returns after 30 seconds even
			// if neither arrives.
			loaded.WaitOne(TimeSpan.FromSeconds(30));
		}
		void LoadFeaturedItems() {
			try {
				var id=LJ.aem(this[KNU.D(253291)]);
				if(id.HasValue) {
					var webservice=RCD.JCD.H.C.amp(id.Value);
					if(webservice!=null) {
						webservice.BG+=OnFeaturedDataLoaded;
						webservice.OR(true);
						// Also shown right away, in case a result is already available before the
						// loaded event fires.
						ShowFeaturedItem(webservice);
					}
				}
			}
			catch(Exception ex) {
				IU.H(ex);
			}
		}
		bool IsDefaultLayout(MKJ layout) {
			return layout.VNJ==DefaultView;
		}
		/// <summary>
		/// Fills the layouts with the grouped content; a single item is opened directly on first load when configured.
		/// </summary>
		void UpdateLayouts() {
			try {
				// Cleared first so that a refresh requested while this update runs starts a new
				// pass instead of being dropped.
				refreshRunning=false;
				var firstLoad=false;
				if(!firstLoadHandled) {
					firstLoadHandled=true;
					firstLoad=true;
				}
				var groups=ContentManager.XQJ();
				MKJ active;
				if(firstLoad) {
					if(!ContentManager.ShowOnlyFavorites) {
						// The single item is only opened on the first load and never while only
						// favorites are shown, so toggling favorites cannot jump into an item.
						if(SkipListWithOneItem) {
							// Client-only children are ignored here, matching GetItemClickRecord,
							// which returns null when no other child is left to open.
							if(ApplicationItem.Children.Where(V=>!V.IsClientOnly).Count()>0) {
								if(groups!=null) {
									var items=groups.SelectMany(V=>V).ToList();
									if(items.Count==1) {
										OpenSingleItem(items.First());
										// Returns before filling the layouts, because the opened
										// item replaces the list.
										return;
									}
								}
								else {
									// With no groups yet, the first-load check is re-armed so the
									// next update can still open a single item directly.
									firstLoadHandled=false;
								}
							}
						}
					}
				}
				active=activeLayout;
				if(active!=null) {
					// The visible layout is filled first; the loop below skips it so it is not
					// filled twice.
					activeLayout.FQJ(groups);
				}
				foreach(var layout in layouts) {
					if(layout!=active) {
						layout.FQJ(groups);
					}
				}
				// Search setup needs the UI thread. HasSearchBar makes repeated calls after each
				// refresh do nothing.
				MM.ND(new Action(SetupSearch), this);
			}
			catch(Exception ex) {
				IU.O(ex);
			}
		}
		bool HasSameDataTable(ApplicationItem item) {
			return string.Equals(this[KNU.D(199656)], item[KNU.D(199656)], StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Fills the template expression with all favorite items.
		/// </summary>
		string EvaluateTemplate(Match m) {
			if(ContentManager==null||ContentManager.FQJ==null)
				return string.Empty;
			var expression=new CID(m.Groups[KNU.D(18474)].Value);
			var builder=new StringBuilder();
			// Only favorite items are written into the shared HTML, once per item for each
			// template match.
			foreach(var item in ContentManager.FQJ.Where(V=>V.IsFavorite)) {
				builder.Append(expression.YD(item));
			}
			return builder.ToString();
		}
		/// <summary>
		/// Creates the search bar for the configured search fields.
		/// </summary>
		void CreateSearchBar() {
			try {
				// The bar is created later on the UI thread, so the fragment may be gone by then.
				if(AndroidExtensions.J(this)) {
					return;
				}
				UpdateSwitchButton();
				var bar=new AC(((TS)this).FQJ, ApplicationItem.Style);
				bar.RN+=OnSearchResultSelected;
				bar.KX+=OnSearchText;
				// The contentManager field is read directly; AddSearchBar already went through
				// ContentManager, which creates it.
				contentManager.SearchFilter=bar.FQJ(contentManager.FQJ, (SearchFields ?? string.Empty).Split(new[]{KNU.D(89093)}, StringSplitOptions.RemoveEmptyEntries), (SearchLookupFields ?? string.Empty).Split(new[]{KNU.D(89093)}, StringSplitOptions.RemoveEmptyEntries));
				ShowSearchBar(bar);
			}
			catch(Exception ex) {
				AndroidExtensions.Debug(ex, null, true, false);
			}
		}
		void OnSearchResultSelected(ApplicationItem item) {
			MM.YD(item, new Action<TS>(FQJ));
		}
	}
}
