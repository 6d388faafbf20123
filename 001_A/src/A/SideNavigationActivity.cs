/*
 * Shows an application's screens as pages of a swipeable pager, with a sliding side menu that
 * lists them as a tree. OnCreate flattens the application's visible children into menu rows and
 * pager pages, reads colors and hierarchy settings, builds the menu layout, action bar and pager,
 * then selects the first page. Menu taps, pager swipes and OpenScreen all go through
 * SetCurrentScreen, which updates _currentScreen, refreshes the menu rows and action bar and can
 * close the menu. The sliding behaviour lives in _slidingActivityHelper, which is handed the
 * lifecycle calls and every content view through the SetContentView overrides.
 */
#pragma warning disable 1591

namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using NineOldAndroids.View.Animation;
	using Pelvedor;
	using Pelvedor.Core.Navigation;
	using Pelvedor.Scripting;
	using Android.Support.V4.App;
	using Android.Support.V4.View;
	using Android.Support.V4.Widget;
	using Android.Content;
	using Android.Views;
	using Android.App;
	using Android.OS;
	using Android.Runtime;
	using Android.Graphics;
	using Android.Database;
	using Android.Graphics.Drawables;
	using Android.Graphics.Drawables.Shapes;
	using Android.Content.Res;
	using Android.Widget;
	using Android.Util;
	using Android.Gms.Maps;
	using Android.Gms.Maps.Model;
	using GoogleMapsExtensions;
	using Pelvedor.Controls.ActionBar;
	using Pelvedor.Components;
	using Pelvedor.Components.Forms;
	using Pelvedor.Components.Images;
	using Pelvedor.Components.Views;
	
	[IntroducingWidget("Menu", 15, "Zij Navigatie")]
	[IntroducingWidget("Menu", 23, "Tree")]
	[Activity(WindowSoftInputMode=Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustResize, ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden 
			| Android.Content.PM.ConfigChanges.ScreenSize  )]		
	sealed partial class SideNavigationActivity: ScreenModuleActivity, ILoadActivity, IWidgetActivity, IActivityLoader
	{
		/// <summary>
		/// Set only by the parameterless constructor; it owns the sliding menu that GetSlidingMenu
		/// returns and must receive OnCreate, OnPostCreate and OnSaveInstanceState.
		/// </summary>
		private SlidingActivityHelper _slidingActivityHelper;
		private Bundle _savedInstanceState;
		/// <summary>
		/// Menu layout stored by SetScreenFromXml; InitBackground, InitMenuList and InitActionBar
		/// look up views inside it, so SetScreenFromXml has to run before them.
		/// </summary>
		private View _layoutView;
		
		private Android.Widget.ListView _listView;
		private Color _icon1Color;
		private Color _icon2Color;
		private Color _title1Color;
		private Color _title2Color;
		private Color _titleColor;
		private Color _icon4Color;
		private Color _selectedItemColor; 
		private Color _itemBackgroundEntryColor1; 
		private Color _itemBackgroundEntryColor2; 
		private StackedViewPager _pager;
		private ScreenPagerAdapter _pagerAdapter;
		/// <summary>
		/// Every item AddScreenItem visits, group rows included, in depth-first order; menu rows
		/// bind to it by position, and IsSelectable relies on a parent's children coming right
		/// after it.
		/// </summary>
		private List<ScreenItem> _children;
		
		/// <summary>
		/// Only the items that become pages; a pager position is an index into this list.
		/// </summary>
		private List<ScreenItem> _profileScreens;
		private ScreenItem _currentScreen;
		/// <summary>
		/// Last item passed to ScrollToScreen, so ShowSelectedScreen can skip moving to a page
		/// already requested.
		/// </summary>
		private ScreenItem _requestedScreen;
		private ScreenItem _firstScreen;
		
		private ScriptEngine _scriptEngine;
	
		private HierarchySettings _hierarchySettings;
		
		public SideNavigationActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public SideNavigationActivity()
		{
			_slidingActivityHelper=new SlidingActivityHelper(this);
		}
		
		public int ScreenLayout
		{
			get
			{
				return _screenLayout;
			}
		}
		/// <summary>
		/// Deepest level whose layout items are expanded: at the default 1 a top-level layout item
		/// is itself a page, while at 2 its children are added at level 2 and become pages instead.
		/// </summary>
		private int _screenLayout=1;
		
		
		public ScreenItem CurrentScreen
		{
			get { return _currentScreen; }
		}
		
		// Fills the screen list and the screen index list
		private void AddScreenItem(List<ScreenItem> items, int level)
		{
			// A group with no children contributes only its own menu row and no page.
			if (items==null || items.Count==0)
				return;
			foreach (var item in items)
			{
				if (item==null)
					continue;
				try
				{
					// Added before the page decision, so group items still appear as menu rows but
					// are never pager pages.
					_children.Add(item);
					// Example with _screenLayout 2: a top-level LayoutWork item recurses at level
					// 2, where 2<2 fails, so a nested LayoutWork item is treated as a page.
					if (item.Widget==Strings.LayoutWork && level<_screenLayout)
						AddScreenItem(item.Children, level+1);
					else
					{
						// Leaves become pages; the first one found depth-first is kept as
						// _firstScreen, the page shown at start.
						item.AppDesign.ParentBackground=SelectedColor;
						_profileScreens.Add(item);
						if (_firstScreen==null)
							_firstScreen=item;
					}	
				}
				catch (Exception ex)
				{
					// A failing item is logged and the loop moves on to the next one.
					Logger.LogWarning("Infinite loop",ex.ToString());
				}
			}
		}
		
		/// <summary>
		/// Does nothing when the application has no script; otherwise parses it, exposes a
		/// ScreenProxy for this activity under Strings.CScreen and fires the OnInitialize event.
		/// Errors are logged, not thrown, so startup continues.
		/// </summary>
		protected void RunStartupScript()
		{
			// Firstly run OnInitialize
			if (ApplicationItem==null || String.IsNullOrEmpty(ApplicationItem.Script))
				return;
			try
			{
				_scriptEngine=new ScriptEngine(null);
				_scriptEngine.ParseScript(ApplicationItem.Script);
				_scriptEngine.AddVariable(Strings.CScreen,GetRemoteScreen());
				
				_scriptEngine.ExecuteEvent(Strings.CScreen, Strings.EvtOnInitialize, null,0);
			}
			catch (Exception ex)
			{
				Logger.LogError(Strings.OperationError, ex.ToString());
			}
			
		}
		
		internal Pelvedor.Scripting.ScreenProxy GetRemoteScreen()
		{
			return new Pelvedor.Scripting.ScreenProxy(this);
		}

		/// <summary>
		/// Order matters: the helper's OnCreate precedes menu setup, SetScreenFromXml precedes the
		/// Init calls that search _layoutView, and the menu offset is set last because GetMenuWidth
		/// needs _children.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this._savedInstanceState=savedInstanceState;
			// Without an application item nothing else is set up.
			if (ApplicationItem==null)
				return;

			RunStartupScript();
			
			_hierarchySettings=new HierarchySettings();
			// A failed Init drops the settings; later code checks for null and falls back to
			// built-in defaults.
			if (!_hierarchySettings.Init(ApplicationItem, true))
				_hierarchySettings=null;
			
			if (_hierarchySettings!=null)
				_screenLayout=_hierarchySettings.ScreenLayout;

			_selectedItemColor = ApplicationItem.AppDesign.IconColor; 
			_title1Color =ApplicationItem.AppDesign.TitleColor;
			_title2Color =ApplicationItem.AppDesign.SubTitleColor;
			_icon1Color = ApplicationItem.AppDesign.IconColor;
			_titleColor = ApplicationItem.AppDesign.BodyColor;

			_itemBackgroundEntryColor1 = ApplicationItem.AppDesign.E_Colors[Strings.CItemBackground1];
			_itemBackgroundEntryColor2 = ApplicationItem.AppDesign.E_Colors[Strings.CItemBackground2];

			// The border color comes from the design if set, else the title color darkened by
			// 0.35; it also serves as the current item's highlight.
			if (ApplicationItem.AppDesign.HasColor(Strings.CItemBorder, true))
				_icon4Color =  ApplicationItem.AppDesign.E_Colors[Strings.CItemBorder];
			else
		        _icon4Color = ApplicationItem.AppDesign.TitleColor.GetDarkerColor(0.35f);
		        
			// The pressed border color falls back to the border color above.
			_icon2Color = ApplicationItem.AppDesign.GetColor(Strings.CItemBorderDown, _icon4Color);
	
			_children=new List<ScreenItem>();
			_profileScreens=new List<ScreenItem>();
			try
			{
			// Status widgets and hidden children are left out; sorting by Order then Caption puts
			// items with equal Order in alphabetical order.
			AddScreenItem(ApplicationItem.Children.Where(x=>x.Widget!=Strings.Status && x.Visible == true).OrderBy(x => x.Order).ThenBy(x => x.Caption).ToList(), 1);
			}
			catch (Exception ex)
			{
				Logger.LogError(Strings.OperationError,"GHE.AddScreenItem",ex.ToString());
			}
			
			_slidingActivityHelper.OnCreate(this._savedInstanceState);
			GetSlidingMenu().NotDestroyed(menu => { 
				menu.SetFadeEnabled(false);
				var touchMode=SlidingMenu.TouchMode.Margin;
				menu.SetTouchModeAbove(touchMode);
				// Provisional offset of 90 dip, replaced at the end of OnCreate by one derived
				// from the menu width.
				menu.SetBehindOffset(AndroidExtensions.Dip(90));
				});
			
			LoadShadow();
				
			SetScreenFromXml(Resource.Layout.SideMenu);

			// Null when no item qualified as a page.
			_currentScreen=_firstScreen;

			InitBackground();
			InitMenuList();
			InitActionBar();
			
			// The home button resets navigation and toggles the menu open or closed.
			var actionBar=AMActionBar.NotDestroyed<AMActionBar, View>((a) => a.AddHomeButton( 
				() => 
			{ 
				LDApplication.ResetNavigation();
				ToggleMenu();
			}, DWButtonType.HomeButton));
			// The activity may already be disposed here; stop before building the pager.
			if (AndroidExtensions.IsDisposed(this))
				return;

			// The adapter pages over _profileScreens, which keeps pager positions and that list in
			// step.
			_pagerAdapter=new ScreenPagerAdapter(this, _profileScreens, null, null, null);
			_pager=new StackedViewPager(this);
			_pager.PageSelected+=PagerPageChanged;
			_pager.Adapter=_pagerAdapter;
			SetContentView(_pager);
			// With show false the early return in SetCurrentScreen does not apply, so the menu
			// rows and action bar are styled for the first page even though it is already current,
			// and the menu stays as it is.
			var changed=SetCurrentScreen(_currentScreen, true, true, false);

			// -1 marks an unreadable width, leaving the 90 dip offset. For a 1080 px screen and a
			// 600 px menu the offset becomes 480, so the menu shows 600 px wide.
			int screenWidth=-1;
			try
			{
				screenWidth=this.Resources.DisplayMetrics.WidthPixels;
			}
			catch (Exception ex)
			{
				Logger.LogWarning(StringTable.Get(67107), ex.ToString());
			}
			if (screenWidth!=-1)
				GetSlidingMenu().NotDestroyed(menu => menu.SetBehindOffset(screenWidth-GetMenuWidth()));
		}

		/// <summary>
		/// A swipe already shows the page, so show is false and the menu is not closed.
		/// </summary>
		private void PagerPageChanged(object sender, ViewPager.PageSelectedEventArgs e)
		{
			var item=_pagerAdapter.GetRemoteItem(e.Position);
			
			var changed=SetCurrentScreen(item,true, true, false);
		}

		/// <summary>
		/// Only runs when a shadow image is configured; the image loads asynchronously and arrives
		/// in OnShadowLoaded.
		/// </summary>
		private void LoadShadow()
		{
			try
			{
				if (_hierarchySettings!=null && !string.IsNullOrEmpty(_hierarchySettings.ShadowImage))
				{
					var request=GetSlidingMenu().NotDestroyed<SlidingMenu, ImageRequest>(menu => LoadShadowImage(menu));
				}
			}
			catch (Exception ex)
			{
				Logger.LogWarning(StringTable.Get(67172), ex.ToString());
			}
		}

		/// <summary>
		/// The load callback may come from another thread, so the menu is updated on the UI thread,
		/// and only if the drawable is still alive.
		/// </summary>
		private void SetShadow(Drawable shadow)
		{
			LDApplication.RunOnUiThread(() =>
			{
				if (!AndroidExtensions.IsDisposed(shadow))
				{
					GetSlidingMenu().SetShadowWidth(AndroidExtensions.IphoneTrueSize(shadow.IntrinsicWidth));
					GetSlidingMenu().SetShadowDrawable(shadow);
				}
			});
		}

		private ImageRequest LoadShadowImage(SlidingMenu menu)
		{
			return ImageLoader.Load(menu, _hierarchySettings.ShadowImage, OnShadowLoaded, null, CacheMode.Persistent, default(System.Drawing.Size));
		}

		private void OnShadowLoaded(Drawable shadow)
		{
			SetShadow(shadow);
		}

		/// <summary>
		/// On a fresh start only: the menu opens without animation when there is no first page or
		/// the current page is the first, and after 4 seconds the content is shown, provided the
		/// activity and menu layout are alive and the activity is resumed. Exceptions, including
		/// those after the delay, are logged.
		/// </summary>
		protected override async void OnPostCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnPostCreate(savedInstanceState);
				_slidingActivityHelper.OnPostCreate(savedInstanceState);
				if (savedInstanceState!=null)
					return;
				if (_firstScreen==null || _firstScreen.Equals(_currentScreen))
					ShowMenu(false);
				await Task.Delay(4000);
				if (!AndroidExtensions.IsDisposed(this) && !AndroidExtensions.IsViewDisposed(_layoutView) && _slidingActivityHelper!=null && IsResumed)
					ShowContent();
			}
			catch (Exception ex)
			{
				Logger.LogWarning(ex);
			}
		}

		/// <summary>
		/// Tells LDApplication the screen paused and stops reacting to PagingChanged.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			LDApplication.PauseScreen(ApplicationItem);
			LDApplication.PagingChanged -= SetPagingEnabled;
		}

		private void SetPagingEnabled(bool enabled)
		{
			// ContentView is the pager given to SetContentView in OnCreate.
			var result=(ContentView as StackedViewPager).NotDestroyed<StackedViewPager, bool>(pager => pager.PagingEnabled=enabled);
		}

		/// <summary>
		/// Handlers are removed before views are released so no event reaches a torn-down activity;
		/// base.OnDestroy runs last.
		/// </summary>
		protected override void OnDestroy()
		{
			if (!AndroidExtensions.IsViewDisposed(_pager))
			{
				_pager.PageSelected-=PagerPageChanged;
				AndroidExtensions.Destroy(_pager);
			}
			if (!AndroidExtensions.IsViewDisposed(_listView))
			{
				_listView.ItemClick-=ListItemClick;
				AndroidExtensions.Release(_listView);
				_listView=null;
			}
			if (!AndroidExtensions.IsViewDisposed(_layoutView))
			{
				AndroidExtensions.Release(_layoutView);
				_layoutView=null;
			}
			this._savedInstanceState=null;
			_children=null;
			_currentScreen=null;
			_firstScreen=null;
			_hierarchySettings=null;
			base.OnDestroy();
		}

		/// <summary>
		/// Lets the helper save the menu state; errors are logged.
		/// </summary>
		protected override void OnSaveInstanceState(Bundle outState)
		{
			try
			{
				base.OnSaveInstanceState(outState);
				_slidingActivityHelper.OnSaveInstanceState(outState);
			}
			catch (Exception ex)
			{
				Logger.LogWarning(ex);
			}
		}

		// The menu is as wide as its widest entry, within a minimum and a maximum
		private int GetMenuWidth()
		{
			// Width defaults to 75% of the screen when there are no rows, and the result is held
			// between 100 and 85% of the screen, after the conversions done by
			// Dimensions.ToPixels.
			int screenWidth=this.Resources.DisplayMetrics.WidthPixels;
			int margin=Dimensions.ToPixels(50);
			int minWidth=Dimensions.ToPixels(100);
			int maxWidth=(int)(0.85*screenWidth);
			float indent=Dimensions.ToPixels(18);
			float width=0.75f*screenWidth;
			if (_children!=null && _children.Count>0)
			{
				var paint=new Paint();
				paint.LinearText=true;
				if (_hierarchySettings!=null)
					paint.TextSize=Dimensions.ToPixels((float)_hierarchySettings.FontSize, ComplexUnitType.Dip);
				if (_hierarchySettings!=null && _hierarchySettings.BoldText)
					paint.FakeBoldText=true;
				// A row with a Hint counts as maxWidth and so forces the maximum. Otherwise, if
				// the conversions give 18 and 50 pixels, a 200 px caption at level 2 gives
				// 200+18+50=268.
				width=_children.Max(item => string.IsNullOrEmpty(item.Hint) ? paint.MeasureText(item.Caption)+(GetLevel(item)-1)*indent : maxWidth)+margin;
			}
			if (width<minWidth)
				return minWidth;
			if (width>maxWidth)
				return maxWidth;
			return (int)width;
		}

		/// <summary>
		/// Rows come from _children; CreateMenuItem builds each row view once and BindMenuItem
		/// fills it for a position.
		/// </summary>
		private void InitMenuList()
		{
			_listView=_layoutView.FindViewById<Android.Widget.ListView>(Resource.Id.MenuList);
			_listView.ItemClick+=ListItemClick;
			_listView.VerticalScrollBarEnabled=false;
			InitDivider();
			_listView.Adapter=new ItemAdapter<ScreenItem>(this, Resource.Layout.SideMenuItem, _children, BindMenuItem, CreateMenuItem);
		}

		/// <summary>
		/// The divider stays hidden (height 0) unless a divider color with nonzero alpha is
		/// configured; then a configured image is loaded asynchronously, or the built-in drawable
		/// is used.
		/// </summary>
		private void InitDivider()
		{
			if (AndroidExtensions.IsViewDisposed(_listView))
				return;
			try
			{
				_listView.DividerHeight=0;
				Color dividerColor;
				if (!ApplicationItem.AppDesign.HasColor(StringTable.Get(38444), true))
					dividerColor=default(Color);
				else
					dividerColor=ApplicationItem.AppDesign.E_Colors[StringTable.Get(38444)];
				// default(Color) stands for no color here.
				if (dividerColor!=default(Color) && Color.GetAlphaComponent(dividerColor.ToArgb())>0)
				{
					string dividerImage=ApplicationItem.AppDesign.E_Colors[StringTable.Get(38407)];
					if (!dividerImage.IsEmpty())
					{
						var request=ImageLoader.Load(_listView, dividerImage, drawable => SetDivider(drawable, dividerColor), null, CacheMode.Persistent, default(System.Drawing.Size));
					}
					else
						SetDivider(ResourceHelper.GetDrawable(Resource.Drawable.MenuDivider), dividerColor);
				}
			}
			catch (Exception ex)
			{
				Logger.LogWarning(StringTable.Get(67398), ex.ToString());
			}
		}

		/// <summary>
		/// A disposed drawable hides the divider; tinting only happens when a color is given and
		/// the drawable can be tinted.
		/// </summary>
		private void SetDivider(Drawable divider, Color color=default(Color))
		{
			if (AndroidExtensions.IsViewDisposed(_listView))
				return;
			if (!AndroidExtensions.IsDisposed(divider))
			{
				if (color!=default(Color) && ScreenHelper.IsTintable(divider))
				{
					var tinted=AndroidExtensions.Tint(divider, color, false);
				}
				_listView.Divider=divider;
				_listView.DividerHeight=1;
				return;
			}
			_listView.DividerHeight=0;
		}

		// An item can only be selected when the next item is not one of its children
		private bool IsSelectable(ScreenItem item)
		{
			// Example: rows A (level 1), A1 (level 2), B (level 1): A is followed by a deeper row
			// and is not selectable, A1 is followed by B and is, and the last row always is.
			int nextIndex=_children.IndexOf(item)+1;
			var next=nextIndex<_children.Count ? _children[nextIndex] : null;
			if (next!=null)
				return GetLevel(item)>=GetLevel(next);
			return true;
		}

		private ScreenItem FindItem(View view)
		{
			// The row's holder carries the item Id set in BindMenuItem; returns null when no row
			// matches.
			var id=(Guid)((MenuItemHolder)view.Tag).Tag;
			return _children.FirstOrDefault(x => x.Equals(id));
		}

		/// <summary>
		/// Taps on group rows do nothing, a tap on the current page only closes the menu, and any
		/// other page is selected and shown.
		/// </summary>
		private void ListItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			var item=FindItem(e.View);
			if (!IsSelectable(item))
				return;
			if (item==_currentScreen)
			{
				LDApplication.RunOnUiThread(ShowContent);
				return;
			}
			var changed=SetCurrentScreen(item, true, true, true);
		}

		private async void ShowSelectedScreen(bool scroll)
		{
			// With scroll true the pager moves only when the current page was not already
			// requested; with scroll false it always moves. The menu closes 200 ms later either
			// way.
			if ((_currentScreen!=null && _currentScreen!=_requestedScreen) || !scroll)
				ScrollToScreen(_currentScreen, scroll);
			LDApplication.RunDelayed(ShowContent, 200);
		}

		public void SelectScreen(ScreenItem item)
		{
			ScrollToScreen(item, true);
		}

		private void ScrollToScreen(ScreenItem item, bool scroll)
		{
			try
			{
				_requestedScreen=item;
				// Items that are not pages give -1 and leave the pager where it is; the move is
				// never animated.
				int index=_children==null ? -1 : _profileScreens.IndexOf(item);
				if (index!=-1)
					_pager.SetCurrentItem(index, false);
			}
			catch (Exception ex)
			{
				Logger.LogWarning(StringTable.Get(67487), ex.ToString());
			}
		}

		/// <summary>
		/// Returns true when the page is current or was switched to, and false when the item is not
		/// a page, the views are disposed or an error occurs. With show true a current page is left
		/// alone unless it is dynamic, which forces the pager to reload.
		/// </summary>
		private bool SetCurrentScreen(ScreenItem item, bool notify, bool scroll, bool show=true)
		{
			if (show && _currentScreen==item && !ScreenHelper.IsDynamic(item))
				return true;
			try
			{
				if (_profileScreens!=null && _profileScreens.Contains(item))
				{
					if (AndroidExtensions.IsViewDisposed(ContentView) || AndroidExtensions.IsViewDisposed(_listView))
					{
						Logger.LogInfo(StringTable.Get(67572));
						return false;
					}
					if (ScreenHelper.IsDynamic(item))
						_pagerAdapter.NotifyDataSetChanged();
					_currentScreen=item;
					(_listView.Adapter as BaseAdapter).NotDisposed(adapter => adapter.NotifyDataSetChanged());
					AMActionBar.NotDestroyed(bar => bar.Style(item, true));
					if (show)
						ShowSelectedScreen(scroll);
					return true;
				}
				Logger.LogInfo(StringTable.Get(67683), item.Caption, ApplicationItem.Caption);
				return false;
			}
			catch (Exception ex)
			{
				Logger.LogWarning(StringTable.Get(67827), ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Top-level children of the application are level 1; for application, group, page the page
		/// is level 2.
		/// </summary>
		private int GetLevel(ScreenItem item)
		{
			if (item!=null && item!=ApplicationItem)
				return GetLevel(item.Parent)+1;
			return 0;
		}

		public void BindMenuItem(int position, View view, ScreenItem item)
		{
			// With icons on top the current row keeps the alternating background and is marked by
			// title and icon colors instead.
			bool iconOnTop=_hierarchySettings!=null && _hierarchySettings.IconAlignment==DWAlignment.Top;
			if (item==_currentScreen && !iconOnTop)
				view.SetBackgroundColor(_icon4Color);
			else
			{
				// Even positions use the first entry color and odd ones the second, giving striped
				// rows.
				var backgroundColor=position%2==0 ? _itemBackgroundEntryColor1 : _itemBackgroundEntryColor2;
				view.SetBackgroundDrawable(new ItemBackgroundDrawable(new int[]{backgroundColor.ToArgb()}, new int[]{_icon4Color.ToArgb()}, null));
			}
			var holder=view.Tag as MenuItemHolder;
			if (holder==null)
				return;
			int level=GetLevel(item);
			holder.Tag=item.Id;
			holder.Title.SetText(item.Caption, TextView.BufferType.Normal);
			// 18 dp per level below the top: level 3 is indented 36 dp.
			int indent=UnitConverter.DpToPx((level-1)*18f);
			// The current row with icons on top uses the border color, nested rows the body color,
			// top-level rows the title color.
			holder.Title.SetTextColor(item==_currentScreen && iconOnTop ? _icon4Color : level>1 ? _titleColor : _title1Color);
			// With no image, or icons hidden by the settings, the indent moves to the title.
			if (string.IsNullOrEmpty(item.Image) || (_hierarchySettings!=null && _hierarchySettings.IconAlignment==DWAlignment.Hide))
			{
				holder.Image.Clear();
				holder.Image.Visibility=ViewStates.Gone;
				AndroidExtensions.WithPadding(holder.Title, indent, 0, 0, 0);
				return;
			}
			holder.Image.TintColor=item==_currentScreen && iconOnTop ? _icon2Color : _selectedItemColor;
			holder.Image.ImageUrl=item.Image;
			holder.Image.Visibility=ViewStates.Visible;
			AndroidExtensions.WithPadding(holder.Image, indent, 0, 0, 0);
		}

		public void CreateMenuItem(ref View view)
		{
			// Rows are at least 44 dp high, or the configured ItemHeight when that is larger.
			int height=UnitConverter.DpToPx(44f);
			if (_hierarchySettings!=null)
				height=Math.Max(height, _hierarchySettings.ItemHeight);
			view.LayoutParameters.Height=height;
			var holder=new MenuItemHolder
			{
				Title=view.FindViewById<TextView>(Resource.Id.ItemTitle),
				Image=view.FindViewById<DWImageView>(Resource.Id.ItemImage)
			};
			// The holder in the view's Tag is what BindMenuItem fills and FindItem reads.
			view.Tag=holder;
			if (_hierarchySettings!=null)
			{
				holder.Title.TextSize=(float)_hierarchySettings.FontSize;
				if (_hierarchySettings.BoldText)
					holder.Title.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
				AndroidExtensions.ApplyFont(holder.Title, ApplicationItem.AppDesign, "");
				var itemLayout=view.FindViewById<LinearLayout>(Resource.Id.ItemLayout);
				// Icon-on-top rows stack a 52 dip icon over a centered title.
				if (itemLayout!=null && _hierarchySettings.IconAlignment==DWAlignment.Top)
				{
					itemLayout.Orientation=Android.Widget.Orientation.Vertical;
					itemLayout.SetGravity(GravityFlags.CenterHorizontal);
					holder.Image.LayoutParameters.Width=AndroidExtensions.Dip(52);
					holder.Image.LayoutParameters.Height=AndroidExtensions.Dip(52);
					int padding=(int)Dimensions.ToPixels(10f, ComplexUnitType.Dip);
					holder.Image.SetPadding(padding, padding, padding, 0);
					holder.Title.Gravity=GravityFlags.CenterHorizontal;
				}
			}
		}

		/// <summary>
		/// The background is inserted at the panel's child index so it draws behind the panel;
		/// without the panel it becomes the first, lowest child.
		/// </summary>
		private void AddBackgroundView(View layout)
		{
			if (AndroidExtensions.IsViewDisposed(layout))
				return;
			var panel=layout.FindViewById<View>(Resource.Id.LDpanel);
			if (AndroidExtensions.IsViewDisposed(panel))
				return;
			try
			{
				var background=new BackgroundView(this){ Design=ApplicationItem.AppDesign };
				int index=(layout as ViewGroup).IndexOfChild(panel);
				if (index==-1)
					index=0;
				background.MinWidht=AndroidExtensions.IosSize(320);
				(layout as ViewGroup).AddView(background, index, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
				background.ApplyStyle(null);
			}
			catch (Exception ex)
			{
				Logger.LogWarning(StringTable.Get(67946), ex.ToString());
			}
		}

		private void InitBackground()
		{
			AddBackgroundView(_layoutView);
		}

		/// <summary>
		/// Builds the menu's action bar for the application item without info, back button or
		/// status bar, 200 wide, and adds it to the menu panel.
		/// </summary>
		private void InitActionBar()
		{
	        var mainScreen=new AMActionBar(this, ApplicationItem.AppDesign);
	        mainScreen.Style(ApplicationItem, true);
	        mainScreen.RemoveInfoButton();
			mainScreen.StatusBarEnabled=false;
			mainScreen.RemoveBackButton();
			var sizedScreen=AndroidExtensions.WithWidth(mainScreen, AndroidExtensions.IosSize(200));
			var addedScreen=AndroidExtensions.AddTo(mainScreen, _layoutView.FindViewById<LinearLayout>(Resource.Id.LDpanel), int.MaxValue);
		}
		
		/// <summary>
		/// Every overload ends in the three-argument one, which also registers the view with the
		/// helper as the content above the menu.
		/// </summary>
		public override void SetContentView(int layoutResID)
		{
			SetContentView (LayoutInflater.Inflate (layoutResID, null));
		}

		public override void SetContentView(View view)
		{
			// -1 for both sizes means MatchParent.
			SetContentView(view, new ViewGroup.LayoutParams(-1, -1));
		}

		public override void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			base.SetContentView(view, @params);
			_slidingActivityHelper.RegisterAboveContentView(view, @params);
		}
		
		/**
		 * Set the contents of the menu to an arbitrary resource with an inflater
		 * @param layoutResID Layout resource id
		 */
		public void SetScreenFromXml (int layoutResID)
		{
			SetScreenFromXml (LayoutInflater.Inflate (layoutResID, null));
		}

		/**
		 * Set the contents of the menu to a View
		 * @param view The menu View
		 */
		public void SetScreenFromXml (View view)
		{
			// Stored before passing on, since the Init methods search this view.
			_layoutView = view;
			SetScreenFromXml (view, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public SlidingMenu GetSlidingMenu()
		{
			return _slidingActivityHelper.With((x)=> x.GetSlidingMenu());
		}

		/**
		 * Opens the menu
		 */
		public void ShowMenu ()
		{
			ShowMenu (true);
		}

		public void ShowMenu(bool animate=true)
		{
			GetSlidingMenu().NotDestroyed(menu => menu.ShowMenu(animate));
		}

		/**
		 * Opens the secondary menu
		 */
		public void OpenSecondaryMenu()
		{
		 	_slidingActivityHelper.ShowSecondaryMenu();
		}

		/**
		 * Enables or disables sliding of the action bar
		 */
		public void SetSlidingActionBarEnabled(bool slidingActionBarEnabled)
		{
			_slidingActivityHelper.SetSlidingActionBarEnabled(slidingActionBarEnabled);
		}

		/// <summary>
		/// Back first lets app navigation go back; if it did not, an open menu closes the
		/// application screen and a closed menu is opened, so from content two presses leave.
		/// </summary>
		public override void OnBackPressed()
		{
			if (LDApplication.NavigateBack())
				return;
			if (GetSlidingMenu().NotDisposed<SlidingMenu, bool>(menu => menu.IsMenuShowing()))
			{
				LDApplication.CloseScreen(ApplicationItem, this, true);
				return;
			}

			ShowMenu();
		}
		
		/// <summary>
		/// For a single-profile item whose member has not been created, the ProfileController is
		/// used instead of the normal controller.
		/// </summary>
		internal static void PreInitializeWidget(ScreenItem item)
		{
			// Geen gast-user alstie moet inloggen
			if (ValueConverter.ToInteger(item[Strings.Profile]) ==(int)Profiles.Single)
				if (!BeginScreen.IsMemberCreated(item))
					item.ControllerType = typeof(ProfileController);
		}

		public bool CanOpenScreen(ScreenItem item, bool animate)
		{
			return true;
		}

		/// <summary>
		/// The animate flag is passed as notify; the pager is not scrolled ahead of the switch and
		/// the menu closes afterwards.
		/// </summary>
		public bool OpenScreen(ScreenItem item, bool animate)
		{
			return SetCurrentScreen(item, animate, false, true);
		}
	} // SideNavigationActivity		
} // Namespace
#pragma warning restore 1591
