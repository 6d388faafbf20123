/*
 * Shows a sliding side menu next to a swipeable set of pages for one application item. OnCreate
 * turns the item's visible children into menu rows (items). Children of "Menu" widgets are
 * expanded up to menuDepth levels, and every other row also becomes a page (contentItems). Menu
 * taps and page swipes both end up in NavigateToChildItem, which records the selection, refreshes
 * the list and action bar, and, when asked, moves the pager to that item's page.
 * SlidingActivityHelper owns the sliding menu; lifecycle calls and content views are forwarded to
 * it, and the menu's width is fitted to its longest caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Adapters;
using Pelvedor.Components.Views;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Core;
using Pelvedor.Core.Adapters;
using Pelvedor.Core.Base;
using Pelvedor.Core.Interfaces;
using Pelvedor.Core.Navigation;
using Pelvedor.Helpers;
using Pelvedor.Scripting;
using Java.Lang;
using ApplicationItem = Pelvedor.ApplicationItem;
using Error = System.Exception;
using IList = System.Collections.IList;

namespace Pelvedor
{
	/// <summary>
	/// The activity handles orientation, keyboard and screen-size changes itself, so rotation does
	/// not recreate it. The keyboard starts hidden and the window resizes for it. The number 23
	/// given to "Tree" here is the one PreInitializeWidget tests.
	/// </summary>
	[Widget("Menu", 15, "Zij Navigatie")]
	[Widget("Menu", 23, "Tree")]
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
	internal class SlidingActivity : BaseActionBarActivity, ISupportsApplicationItem, global::A.ISlidingActivityBase, ICustomNavigation
	{
		/// <summary>
		/// Set only by the parameterless constructor. Every sliding-menu operation below goes
		/// through it.
		/// </summary>
		private SlidingActivityHelper mHelper;
		// Current (saved) instance state
		private Bundle currentBundle;
		// Main screen root view
		private View rootView;
		// ListView root for the menu listview
		private global::Android.Widget.ListView listView;
		// Ios color for icons
		private Color iconColor;
		// Ios color for the selected icon
		private Color iconSelectedColor;
		// Ios color for the subitems menu
		private Color subTextColor;
		// Ios color for menu items
		private Color textColor;
		// Ios color for seconds color
		private Color secondColor;
		// Ios color for image colors
		private Color imageColor;
		// Ios color for the selected cell
		private Color selectedColor;
		// Ios background color for cell
		private Color cellBackgroundColor;
		// Ios alternating background color for cell
		private Color cellAlternatingBackgroundColor;

		/// <summary>
		/// Pages follow contentItems by index, which is how OpenNewScreen finds the page for an
		/// item.
		/// </summary>
		private StackedViewPager pager;
		private WidgetsAdapter Adapter;

		/// <summary>
		/// Every menu row in display order, including "Menu" group rows. The list adapter binds
		/// this list directly, so its order is the row order.
		/// </summary>
		private List<ApplicationItem> items;
		/// <summary>
		/// Only the rows that become pages: a subset of items in the same order.
		/// </summary>
		private List<ApplicationItem> contentItems;
		/// <summary>
		/// The row highlighted in the menu, and the item that page swipes and taps compare against.
		/// </summary>
		private ApplicationItem selectedItem;
		/// <summary>
		/// The item last shown through OpenNewScreen. OpenItem skips reopening when it equals
		/// selectedItem.
		/// </summary>
		private ApplicationItem activeItem;

		/// <summary>
		/// First page row met by AddMenuItems. It becomes the initial selection.
		/// </summary>
		private ApplicationItem itemToSelectFirst;

		private ScriptEngine Script;

		/// <summary>
		/// Number of "Menu" levels expanded into rows. With the default 1, the test depth &lt;
		/// menuDepth fails at depth 1, so a top-level "Menu" child becomes a page. With 2, its
		/// children are listed beneath it at depth 2 and those become pages.
		/// </summary>
		private int menuDepth = 1;
		public int MenuDepth
		{
			get { return this.menuDepth; }
		}

		private MenuLayoutData menuData;

		public ApplicationItem SelectedItem
		{
			get { return selectedItem; }
		}

		/// <summary>
		/// Runtime wrapper constructor. Unlike the parameterless one, it does not create mHelper.
		/// </summary>
		public SlidingActivity(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public SlidingActivity()
			: base()
		{
			this.mHelper = new SlidingActivityHelper(this);
		}

		/// <summary>
		/// Depth-first walk: each item is added to items before its children, so groups are listed
		/// directly above their members. Only items not expanded (leaves, or "Menu" items at the
		/// depth limit) go into contentItems. An exception for one item is logged and the loop
		/// carries on with the next, and that item may already sit in items.
		/// </summary>
		private void AddMenuItems(List<ApplicationItem> list, int depth)
		{
			if ((list != null) && (list.Count != 0))
				foreach (ApplicationItem item in list)
					if (item != null)
						try
						{
							this.items.Add(item);
							if (string.Equals(item.Widget, "Menu") && (depth < this.menuDepth))
								this.AddMenuItems(item.Children, depth + 1);
							else
							{
								// Pages start below the action bar, which sits on top of them.
								item.Style.ContentTopMargin = this.ActionBarHeight;
								this.contentItems.Add(item);
								if (this.itemToSelectFirst == null)
									this.itemToSelectFirst = item;
							}
						}
						catch (Error e)
						{
							global::System.Log.Error("SlidingMenu: Error adding MenuItem: {0}", e.ToString());
						}
		}

		/// <summary>
		/// Runs only when the item carries script text. It exposes this activity to the script as
		/// "screen" and fires that variable's "init" event. A failure is only logged, so the menu
		/// still builds without the script.
		/// </summary>
		protected virtual void InitScript()
		{
			if ((this.ApplicationItem == null) || string.IsNullOrEmpty(this.ApplicationItem.Script))
				return;

			try
			{
				this.Script = new ScriptEngine();
				this.Script.ParseScript(this.ApplicationItem.Script);
				this.Script.AddVariable("screen", CreateScreenProxy());
				this.Script.ExecuteEvent("screen", "init");
			}
			catch (Error e)
			{
				global::System.Log.Debug("SlidingMenu: Init script failed: {0}", e.ToString());
			}
		}

		internal virtual ScreenProxy CreateScreenProxy()
		{
			return new ScreenProxy(this);
		}

		/// <summary>
		/// Order matters here: menuData sets menuDepth before AddMenuItems flattens the tree; the
		/// rows exist before SetupListView binds them; mHelper.OnCreate precedes GetSlidingMenu;
		/// and SetBehindContentView sets rootView before SetBackground, SetupListView and
		/// MoveActionBarToMenu look up views inside it.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			this.currentBundle = savedInstanceState;
			if (this.ApplicationItem == null)
				return;
			this.InitScript();

			this.menuData = new MenuLayoutData();
			// If parsing fails, menuData is dropped: depth stays 1 and cells use default sizes and
			// fonts.
			if (this.menuData.ParsMenuWeergave(this.ApplicationItem) == false)
				this.menuData = null;
			if (this.menuData != null)
				this.menuDepth = this.menuData.MenuDepth;

			this.iconColor = this.ApplicationItem.Style.IconColor;
			this.textColor = this.ApplicationItem.Style.TitleColor;
			this.secondColor = this.ApplicationItem.Style.SubTitleColor;
			this.imageColor = this.ApplicationItem.Style.IconColor;
			this.subTextColor = this.ApplicationItem.Style.BodyColor;
			this.cellBackgroundColor = this.ApplicationItem.Style.Colors["CellBackgroundColor"];
			this.cellAlternatingBackgroundColor = this.ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"];
			// Without a configured selection color, the title color at 35% alpha is used. The
			// selected-icon color falls back to that in turn.
			this.selectedColor = (this.ApplicationItem.Style.HasColor("CellSelectionColor", true)) ? this.ApplicationItem.Style.Colors["CellSelectionColor"] : ColorUtil.FromAlpha(this.ApplicationItem.Style.TitleColor, 0.35f);
			this.iconSelectedColor = this.ApplicationItem.Style.ColorWithFallback("IconSelectedColor", this.selectedColor);

			this.items = new List<ApplicationItem>();
			this.contentItems = new List<ApplicationItem>();
			try
			{
				// Hides "AppInfo" and invisible children, then sorts by Order with Caption
				// breaking ties. The top level counts as depth 1.
				this.AddMenuItems(this.ApplicationItem.Children
					.Where(x => (x.Widget != "AppInfo") && x.Visible)
					.OrderBy(x => x.Order)
					.ThenBy(x => x.Caption).ToList(), 1);
			}
			catch (Error e)
			{
				global::System.Log.InfoWithCategory("UI", "SlidingMenu: Error adding MenuItems: {0}", e.ToString());
			}

			this.mHelper.OnCreate(this.currentBundle);
			this.GetSlidingMenu().NotDestroyed(m =>
			{
				m.SetFadeEnabled(false);
				m.SetTouchModeAbove(SlidingMenu.TouchMode.Margin);
				// Provisional offset. It is replaced at the end of OnCreate once the screen width
				// is known.
				m.SetBehindOffset(90.Dip());
			});
			this.SetVerticalMenuSeperator();
			this.SetBehindContentView(Resource.Layout.menu_frame);
			this.selectedItem = this.itemToSelectFirst;
			this.SetBackground();
			this.SetupListView();
			this.MoveActionBarToMenu();

			this.AMActionBar.NotDestroyed(a => a.AddHomeButton(() =>
			{
				UIManager.HideKeyboard();
				this.Toggle();
			}, DWButtonType.HomeButton));

			if (this.IsDisposed())
				return;
			// The adapter is given the contentItems list itself, so each page index is an index
			// into contentItems.
			this.Adapter = new WidgetsAdapter(this, this.contentItems);
			this.pager = new StackedViewPager(this);

			this.pager.PageSelected += PageSelectedHandler;

			this.pager.Adapter = this.Adapter;
			this.SetContentView(this.pager);

			// openItem is false: this marks the first page row selected and styles the action bar
			// without moving the pager, which already starts on page 0.
			this.NavigateToChildItem(this.selectedItem, true, true, false);

			// -1 marks a failed width lookup and keeps the 90dp offset.
			int deviceWidth = -1;
			try
			{
				deviceWidth = this.Resources.DisplayMetrics.WidthPixels;
			}
			catch (Error e)
			{
				global::System.Log.Error("Could not fetch device with: {0}", e.ToString());
			}
			if (deviceWidth != -1)
				this.GetSlidingMenu().NotDestroyed(m =>
				{
					// The offset is the part of the screen left uncovered, so the open menu is
					// exactly CalcMenuWidth wide: 1080 px wide with a 600 px menu gives 480.
					m.SetBehindOffset(deviceWidth - this.CalcMenuWidth());
				});
		}

		/// <summary>
		/// A swipe selects the page's item with openItem false, so the highlight follows without
		/// setting the pager again.
		/// </summary>
		private void PageSelectedHandler(object sender, ViewPager.PageSelectedEventArgs args)
		{
			this.NavigateToChildItem(this.Adapter.GetApplicationItem(args.Position), true, true, false);
		}

		/// <summary>
		/// The separator image loads asynchronously and is applied on the UI thread once it
		/// arrives. Any failure only logs and keeps the default shadow.
		/// </summary>
		private void SetVerticalMenuSeperator()
		{
			try
			{
				if (this.menuData != null && string.IsNullOrEmpty(this.menuData.FacebookVerticalMenuSeperator) == false)
				{
					this.GetSlidingMenu().NotDestroyed(v => DrawableCache.LoadDrawable(v, menuData.FacebookVerticalMenuSeperator, d =>
					{
						this.SetVerticalMenuSeperatorImage(d);
					}));
				}
			}
			catch (Error e)
			{
				global::System.Log.Error("SlidingMenu: Error setting vertical seperator image: {0}", e.ToString());
			}
		}

		private void SetVerticalMenuSeperatorImage(Drawable img)
		{
			UIManager.Execute(() =>
			{
				if (!img.IsDisposed())
				{
					// The shadow width comes from the image's intrinsic width passed through
					// IphoneTrueSize.
					this.GetSlidingMenu().SetShadowWidth(img.IntrinsicWidth.IphoneTrueSize());
					this.GetSlidingMenu().SetShadowDrawable(img);
				}
			});
		}

		/// <summary>
		/// Only on a fresh start, not a restore: the menu opens without animation when nothing or
		/// only the first row is selected. After four seconds it slides back to the content,
		/// provided the activity is still alive and resumed.
		/// </summary>
		protected async override void OnPostCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnPostCreate(savedInstanceState);
				this.mHelper.OnPostCreate(savedInstanceState);
				if (savedInstanceState == null)
				{
					if (this.itemToSelectFirst == null || this.itemToSelectFirst.Equals(this.selectedItem))
						this.ShowMenu(false);
					await Task.Delay(4000);
					// The activity may have been paused or destroyed during the delay.
					if (this.IsDisposed() == false && this.rootView.IsDestroyed() == false && this.mHelper != null && this.IsResumed)
						this.ShowContent();
				}
			}
			catch (Error e)
			{
				global::System.Log.Error(e);
			}
		}

		/// <summary>
		/// Registers as the runtime's current activity and activates the widget. Page swiping is
		/// switched off, so pages change only through the menu or OnNavigationGesturesChanged.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			if (this.ApplicationItem == null)
			{
				global::System.Log.Error("SlidingActivity could not resume, ApplicationItem = null");
				return;
			}
			this.AMActionBar.NotNull(a => a.CheckStatusBar());
			if (Pelvedor.Runtime.ApplicationInstance != null)
				Pelvedor.Runtime.ApplicationInstance.CurrentActivity = this;
			UIManager.ActivateWidget(this.ApplicationItem);
			(this.ContentView as StackedViewPager).NotDestroyed(vp => vp.PagingEnabled = false);
		}

		protected override void OnPause()
		{
			base.OnPause();
			UIManager.DeactivateWidget(this.ApplicationItem);
			// Paired with any subscription made elsewhere. Removing a handler that was never added
			// has no effect.
			UIManager.OnNavigationGesturesChanged -= OnNavigationGesturesChanged;
		}

		private void OnNavigationGesturesChanged(bool enabled)
		{
			(this.ContentView as StackedViewPager).NotDestroyed(vp => vp.PagingEnabled = enabled);
		}

		/// <summary>
		/// Handlers are detached before the views are destroyed, and references are cleared so the
		/// lists and items can be collected.
		/// </summary>
		protected override void OnDestroy()
		{
			if (!this.pager.IsDestroyed())
			{
				this.pager.PageSelected -= this.PageSelectedHandler;
				this.pager.Destroy();
			}

			if (!this.listView.IsDestroyed())
			{
				this.listView.ItemClick -= this.OnItemClick;
				this.listView.Destroy();
				this.listView = null;
			}
			if (!this.rootView.IsDestroyed())
			{
				this.rootView.Destroy();
				this.rootView = null;
			}
			this.currentBundle = null;
			this.items = null;
			this.selectedItem = null;
			this.itemToSelectFirst = null;
			this.menuData = null;
			base.OnDestroy();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			try
			{
				base.OnSaveInstanceState(outState);
				this.mHelper.OnSaveInstanceState(outState);
			}
			catch (Error e)
			{
				global::System.Log.Error(e);
			}
		}

		/// <summary>
		/// Sizes the menu to fit its text. Each row measures its caption plus 18 per level beyond
		/// the first; a row with a Hint claims the maximum. The widest row plus the left margin is
		/// clamped between right and 85% of screen width. With a 1000 px screen, conversions
		/// unchanged, and a widest caption of 300 at depth 2: 300+18+50 = 368. With no rows, it
		/// returns 750.
		/// </summary>
		private int CalcMenuWidth()
		{
			int width = Resources.DisplayMetrics.WidthPixels;
			int left = 50.ConvertiPhonePixelsToThisDevicePixels();
			int right = 100.ConvertiPhonePixelsToThisDevicePixels();
			int MAX_MENU_WIDTH = (int)(0.85 * width);
			float Inspring = 18.ConvertiPhonePixelsToThisDevicePixels();
			float targetwidth = (0.75f * width);

			if ((this.items != null) && (this.items.Count > 0))
			{
				Paint paint = new Paint();
				paint.LinearText = true;
				// A menu without styling (menuData null) measures with the paint's own text size.
				if (this.menuData != null)
				{
					paint.TextSize = Util.ConvertValueToDimension(this.menuData.TextSizeForAndroid, ComplexUnitType.Dip);
					if (this.menuData.boldFont)
						paint.FakeBoldText = true;
				}
				targetwidth = this.items.Max(item => (string.IsNullOrEmpty(item.Hint)) ? (paint.MeasureText(item.Caption)) + ((Depth(item) - 1) * Inspring) : MAX_MENU_WIDTH) + left;
			}
			if (targetwidth < right)
				return right;
			return (targetwidth > MAX_MENU_WIDTH) ? MAX_MENU_WIDTH : (int)targetwidth;
		}

		/// <summary>
		/// New cells go through FirstBindCell once, then BindCell on every display. The row views
		/// come from rootView, so SetBehindContentView must run first.
		/// </summary>
		private void SetupListView()
		{
			this.listView = this.rootView.FindViewById<global::Android.Widget.ListView>(Resource.Id.content_list);
			this.listView.ItemClick += this.OnItemClick;
			this.listView.VerticalScrollBarEnabled = false;
			this.InitDivider();
			this.listView.Adapter = new ObjectAdapter<ApplicationItem>(this, Resource.Layout.single_list_item_with_image, this.items, this.BindCell, this.FirstBindCell);
		}

		/// <summary>
		/// The divider stays hidden unless CellSeperatorColor is set to a non-empty color with
		/// nonzero alpha. The image is the style's CellSeperatorImage when given, otherwise the
		/// built-in bright divider, tinted to that color.
		/// </summary>
		private void InitDivider()
		{
			if (this.listView.IsDestroyed())
				return;
			try
			{
				this.listView.DividerHeight = 0;
				Color seperatorColor = (this.ApplicationItem.Style.HasColor("CellSeperatorColor", true)) ? this.ApplicationItem.Style.Colors["CellSeperatorColor"] : new Color();
				if (seperatorColor != new Color())
					if (Color.GetAlphaComponent(seperatorColor) > 0)
					{
						string seperatorImageURL = this.ApplicationItem.Style.Images["CellSeperatorImage"];
						if (!seperatorImageURL.IsNullOrEmpty())
							DrawableCache.LoadDrawable(this.listView, seperatorImageURL, (Drawable d) => this.InitDivider(d, seperatorColor));
						else
							this.InitDivider(ImageUtils.GetResourceDrawable(Resource.Drawable.divider_horizontal_bright), seperatorColor);
					}
			}
			catch (Error e)
			{
				global::System.Log.Error("SlidingMenu: Error initializing devider: {0}", e.ToString());
			}
		}

		/// <summary>
		/// A disposed or missing drawable leaves the divider hidden with height 0. The default
		/// color means no tint.
		/// </summary>
		private void InitDivider(Drawable divider, Color color = new Color())
		{
			if (this.listView.IsDestroyed())
				return;
			if (!divider.IsDisposed())
			{
				if (color != new Color() && divider.CanColor())
					divider.SetColor(color);
				this.listView.Divider = divider;
				this.listView.DividerHeight = 1;
			}
			else
				this.listView.DividerHeight = 0;
		}

		/// <summary>
		/// A row can be chosen only when the next row is not deeper, i.e. it has no expanded
		/// children below it. A depth-1 group followed by its depth-2 child gives 1 &gt;= 2, which
		/// is false. The last row is always selectable.
		/// </summary>
		private bool ItemSelectable(ApplicationItem item)
		{
			int index = this.items.IndexOf(item) + 1;
			ApplicationItem nextItemInList = (index < items.Count) ? items[index] : null;
			if (nextItemInList == null)
				return true;
			return (this.Depth(item) >= this.Depth(nextItemInList));
		}

		/// <summary>
		/// Returns null if no row carries that Id.
		/// </summary>
		private ApplicationItem FindAppItemForCell(View cell)
		{
			// The cell holder's Tag holds the item Id set in BindCell; items are matched by Id against
			// that Guid.
			Guid applicationItemId = (Guid)((SingleListItemWithImage)cell.Tag).Tag;
			return items.FirstOrDefault(x => x.Id == applicationItemId);
		}

		/// <summary>
		/// Group rows ignore taps. Tapping the current row just closes the menu.
		/// </summary>
		private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			ApplicationItem item = this.FindAppItemForCell(e.View);
			if (!this.ItemSelectable(item))
				return;
			if (item == this.selectedItem)
			{
				UIManager.Execute(this.ShowContent);
				return;
			}
			this.NavigateToChildItem(item, true, true, true);
		}

		/// <summary>
		/// The item is opened unless it is already the active page during a push navigation. In
		/// every case the menu closes after 200 ms.
		/// </summary>
		private async void OpenItem(bool pushNavigateTo)
		{
			try
			{
				if (this.selectedItem != null && (!this.selectedItem.Equals(this.activeItem) || !pushNavigateTo))
					OpenNewScreen(this.selectedItem, pushNavigateTo);
				UIManager.PostDelayed(this.ShowContent, 200);
			}
			catch (Error e)
			{
				global::System.Log.Error(e);
			}
		}

		public void OpenNewScreen(ApplicationItem appItem)
		{
			this.OpenNewScreen(appItem, true);
		}

		/// <summary>
		/// activeItem is set before the page lookup. The pager jumps without animation, and an item
		/// that is not a page leaves it where it is.
		/// </summary>
		private void OpenNewScreen(ApplicationItem appItem, bool pushNavigateTo)
		{
			try
			{
				this.activeItem = appItem;
				int itemindex = (this.items != null) ? this.contentItems.IndexOf(appItem) : -1;
				if (itemindex != -1)
					this.pager.SetCurrentItem(itemindex, false);
			}
			catch (Error e)
			{
				global::System.Log.Error("SlidingMenu: Error opening new screen: {0}", e.ToString());
			}
		}

		/// <summary>
		/// Returns true at once when openItem is set and the item is already selected and valid.
		/// Only page items are accepted, and others log and return false. An invalid item forces
		/// the page adapter to refresh. The menu list is refreshed to move the highlight, and the
		/// action bar is restyled for the item.
		/// </summary>
		private bool NavigateToChildItem(ApplicationItem item, bool animated, bool pushNavigateTo, bool openItem = true)
		{
			if (openItem && this.selectedItem == item && !item.IsInvalid())
				return true;
			try
			{
				if ((this.contentItems != null) && this.contentItems.Contains(item))
				{
					if (this.ContentView.IsDestroyed() || this.listView.IsDestroyed())
					{
						global::System.Log.Warning("SlidingMenu.NavigateToChild() failed; view is destroyed");
						return false;
					}

					if (item.IsInvalid())
						this.Adapter.NotifyDataSetChanged();
					this.selectedItem = item;
					(this.listView.Adapter as BaseAdapter).NotDisposed(a => a.NotifyDataSetChanged());
					this.AMActionBar.NotDestroyed(a => a.Style(item, true));
					if (openItem)
						this.OpenItem(pushNavigateTo);
					return true;
				}
				global::System.Log.Warning("SlidingMenu.NavigateToChild() failed, item [{0}] is not a child of: {1}", item.Caption, this.ApplicationItem.Caption);
				return false;
			}
			catch (Error e)
			{
				global::System.Log.Error("SlidingMenu: Error navigating to child ApplicationItem: {0}", e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Counts parent links up to this activity's item: a top-level child is 1 and a child of a
		/// top-level "Menu" is 2. A chain that never reaches it counts up to the null root.
		/// </summary>
		private int Depth(ApplicationItem item)
		{
			return ((item != null) && (item != this.ApplicationItem)) ? this.Depth(item.Parent) + 1 : 0;
		}

		/// <summary>
		/// The selected row shows the selection background, except with icons on top, where its
		/// text and icon take the selected colors instead. Other rows alternate colors by position
		/// parity, with the selection color as the pressed state. Indent is 18 per level beyond the
		/// first, so depth 3 gives 36 before conversion. The item Id stored in the holder is what
		/// FindAppItemForCell reads back.
		/// </summary>
		public virtual void BindCell(int position, View view, ApplicationItem item)
		{
			bool alignVertically = this.menuData != null && this.menuData.IconAlignment == DWAlignment.Top;
			if (item == this.selectedItem && alignVertically == false)
			{
				// Background color
				view.SetBackgroundColor(this.selectedColor);
			}
			else
			{
				Color cellColor = (position % 2 == 0) ? this.cellBackgroundColor : this.cellAlternatingBackgroundColor;
				view.SetBackgroundDrawable(new UIGradientSelector(new int[] { cellColor }, new int[] { this.selectedColor }));
			}
			var tag = view.Tag as SingleListItemWithImage;
			if (tag != null)
			{
				int depth = this.Depth(item);
				tag.Tag = item.Id;
				tag.Title.SetText(item.Caption, TextView.BufferType.Normal);
				int indent = Pelvedor.Theme.ConvertDimension((depth - 1) * 18);
				tag.Title.SetTextColor((item == this.selectedItem & alignVertically) ? this.selectedColor : ((depth > 1) ? this.subTextColor : this.textColor));
				if (string.IsNullOrEmpty(item.Image) || (this.menuData != null && this.menuData.IconAlignment == DWAlignment.Hide))
				{
					tag.Image.Clear();
					tag.Image.Visibility = ViewStates.Gone;
					tag.Title.SetMargins(indent, 0, 0, 0);
				}
				else
				{
					tag.Image.Color = (item == this.selectedItem & alignVertically) ? this.iconSelectedColor : this.iconColor;
					tag.Image.ImageUrl = item.Image;
					tag.Image.Visibility = ViewStates.Visible;
					tag.Image.SetMargins(indent, 0, 0, 0);
				}
			}
		}

		/// <summary>
		/// Row height is 44 converted, or menuData's CellHeight if that is larger. With icon
		/// alignment Top, the icon layout stacks a 52dp icon above centered text.
		/// </summary>
		public virtual void FirstBindCell(ref View view)
		{
			int minHeight = Pelvedor.Theme.ConvertDimension(44);
			if (this.menuData != null)
				minHeight = global::System.Math.Max(minHeight, this.menuData.CellHeight);
			view.LayoutParameters.Height = minHeight;
			SingleListItemWithImage viewHolder = new SingleListItemWithImage { Title = view.FindViewById<TextView>(Resource.Id.text1), Image = view.FindViewById<DWImageView>(Resource.Id.icon) };
			view.Tag = viewHolder;
			if (this.menuData != null)
			{
				viewHolder.Title.TextSize = this.menuData.TextSizeForAndroid;
				if (this.menuData.boldFont)
					viewHolder.Title.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
				viewHolder.Title.SetFont(this.ApplicationItem.Style);
				LinearLayout imageLayout = view.FindViewById<LinearLayout>(Resource.Id.imageLayout);
				if (imageLayout != null && this.menuData.IconAlignment == DWAlignment.Top)
				{
					imageLayout.Orientation = Orientation.Vertical;
					imageLayout.SetGravity(GravityFlags.CenterHorizontal);
					viewHolder.Image.LayoutParameters.Width = 52.Dip();
					viewHolder.Image.LayoutParameters.Height = 52.Dip();
					int padding = (int)Util.ConvertValueToDimension(10, ComplexUnitType.Dip);
					viewHolder.Image.SetPadding(padding, padding, padding, 0);
					viewHolder.Title.Gravity = GravityFlags.CenterHorizontal;
				}
			}
		}

		/// <summary>
		/// The background view is inserted at the list container's index so it draws behind the
		/// list, and it fills the parent.
		/// </summary>
		private void SetBackground(View view)
		{
			if (view.IsDestroyed())
				return;
			View listContainer = view.FindViewById<View>(Resource.Id.list_container);
			if (listContainer.IsDestroyed())
				return;
			try
			{
				var background = new DWBackgroundView(this) { Style = this.ApplicationItem.Style };
				int listIndex = (view as ViewGroup).IndexOfChild(listContainer);
				if (listIndex == -1)
					listIndex = 0;
				background.MinWidht = 320.Ios();
				(view as ViewGroup).AddView(background, listIndex, new RelativeLayout.LayoutParams(-1, -1));
				background.ApplyTheme();
			}
			catch(Error e)
			{
				global::System.Log.Error("SlidingMenu: Error applying background: {0}", e.ToString());
			}
		}

		private void SetBackground()
		{
			this.SetBackground(this.rootView);
		}

		/// <summary>
		/// Builds a second action bar inside the menu panel, without info, back or status bar, and
		/// appends it to the end of the list container.
		/// </summary>
		private void MoveActionBarToMenu()
		{
			var newActionBar = new AMActionBar(this, this.ApplicationItem.Style);
			newActionBar.Style(this.ApplicationItem);
			newActionBar.RemoveInfoButton();
			newActionBar.StatusBarEnabled = false;
			newActionBar.RemoveBackButton();
			// Android elements are fit & center, end with elements so no need to adust padding
			newActionBar.SetWidth(200.Ios());
			newActionBar.AddTo(this.rootView.FindViewById<LinearLayout>(Resource.Id.list_container), int.MaxValue);
		}

		/// <summary>
		/// Every content view is also registered with mHelper as the view above the menu, which is
		/// needed for sliding.
		/// </summary>
		public override void SetContentView(int layoutResID)
		{
			this.SetContentView(this.LayoutInflater.Inflate(layoutResID, null));
		}

		public override void SetContentView(View view)
		{
			SetContentView(view, new ViewGroup.LayoutParams(-1, -1));
		}

		public override void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			base.SetContentView(view, @params);
			this.mHelper.RegisterAboveContentView(view, @params);
		}

		public void SetBehindContentView(int id)
		{
			this.SetBehindContentView(this.LayoutInflater.Inflate(id, null));
		}

		/// <summary>
		/// rootView is recorded here, and every later lookup inside the menu uses it.
		/// </summary>
		public void SetBehindContentView(View v)
		{
			this.rootView = v;
			this.SetBehindContentView(v, new ViewGroup.LayoutParams(-1, -1));
		}

		public void SetBehindContentView(View v, ViewGroup.LayoutParams @params)
		{
			this.mHelper.NotNull(h => h.SetBehindContentView(v, @params));
		}

		public SlidingMenu GetSlidingMenu()
		{
			return this.mHelper.NotNull(h => h.GetSlidingMenu());
		}

		public void Toggle()
		{
			this.mHelper.NotNull(h => h.Toggle());
		}

		public void ShowContent()
		{
			this.mHelper.NotNull(h => h.ShowContent());
		}

		public void ShowMenu()
		{
			this.ShowMenu(true);
		}

		public void ShowMenu(bool animate = true)
		{
			this.GetSlidingMenu().NotDestroyed(m => m.ShowMenu(animate));
		}

		public void ShowSecondaryMenu()
		{
			this.mHelper.ShowSecondaryMenu();
		}

		public void SetSlidingActionBarEnabled(bool b)
		{
			this.mHelper.SetSlidingActionBarEnabled(b);
		}

		/// <summary>
		/// A custom handler wins first. From the content, back opens the menu; with the menu
		/// showing, back leaves this screen.
		/// </summary>
		public override void OnBackPressed()
		{
			if (UIManager.CustomBackPressedAction())
				return;
			if (this.GetSlidingMenu().NotDisposed(m => m.IsMenuShowing()))
				UIManager.Back(this.ApplicationItem, this);
			else
				this.ShowMenu();
		}

		/// <summary>
		/// Applied to an item before its widget is built: a "Tree" item (weergave 23) that is not
		/// the main menu is given TempMenu as its controller instead of this activity.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem item)
		{
			// Intercept ("Tree")
			if ((MitaDex.Global.DBInt(item["weergave"]) == 23) && item.IsMainMenu() == false)
				item.ControllerType = typeof(TempMenu);
		}

		/// <summary>
		/// Nothing is popped, and the request is always reported as handled.
		/// </summary>
		public bool PopChild(ApplicationItem item, bool animated)
		{
			return true;
		}

		/// <summary>
		/// With openItem defaulted and pushNavigateTo false, OpenItem reopens the item even when it
		/// is already the active page.
		/// </summary>
		public bool NavigateToChild(ApplicationItem item, bool animated)
		{
			return this.NavigateToChildItem(item, animated, false);
		}
	}
}
