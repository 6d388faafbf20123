/*
 * A tab-bar fragment that turns the children of its ApplicationItem into tabs and hands them to a
 * MenuTabAdapter. Assigning a new non-null ApplicationItem runs UpdateRegularTabs, which filters
 * and orders the children, rebuilds the FlowLayout, tab bar height and transition, and pushes the
 * list to the adapter through UpdateMenus. OnAttach then runs InitialiseMenuTabs, which folds tabs
 * beyond MaxTabs into an extra "more" tab and hooks BuildTab and SwipeStarted. That only happens
 * if the tab list already exists, so ApplicationItem must be set before attach. The add, remove
 * and select methods let other code change or pick tabs at runtime. VerticalTabMenu reuses all of
 * this with icons and title updates off by default.
 */
using NineOldAndroids.View;
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Widget;
using Android.Support.V4.View;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Support.V4.App;
using Android.Content;
using Pelvedor.Core.Navigation;
using Android.App;
using Pelvedor.Components.Animation.Transition;
using static Pelvedor.ApplicationCore;
using static Pelvedor.Repository;
using static Pelvedor.AndroidConversions;
using static Pelvedor.Logging;
using Java.Lang;
using Pelvedor.Components.Views;
using String = Java.Lang.String;

namespace Pelvedor
{
    [Moniker("Menu", 1, "tabbar")]
    partial class TabMenuFragment : SelectionBindingListFragment, ITabSelector, ITabHost, IApplicationDataHost
    {
		#region Properties

		/// <summary>
		/// Limit on visible tabs. When the list is longer, InitialiseMenuTabs keeps MaxTabs - 1
		/// tabs and appends a more tab. For example, 7 tabs with MaxTabs 5 leaves 4 tabs plus the
		/// more tab, which holds the other 3. The default of int.MaxValue means no folding.
		/// </summary>
		internal int MaxTabs { get; set; }

        #region Specify transition
        /// <summary>
        /// Looked up on every read. UpdateRegularTabs copies the result into TabTransition.
        /// </summary>
        internal virtual TransitionEffect UnderlyingTransitionEffect
        {
            get { return GetTransitionEffect(ApplicationItem, nameof(VerticalSlideTransition)); }
        }
        #endregion

        #region Data
        /// <summary>
        /// Gets or sets the underlying item.
        /// </summary>
        /// <value>The d w root.</value>
        public new DWRoot ApplicationItem
        {
            get { return base.ApplicationItem; }
            // Assigning the same item or null does nothing, so null can never clear an item once
            // it is set. Any real change rebuilds the tabs at once.
            set
            {
                if (base.ApplicationItem != value)
                {
                    if (value == null)
                        return;
                    base.ApplicationItem = value;
                    UpdateRegularTabs();
                }
            }
        }
        #endregion

        #region Adapter
        /// <summary>
        /// Only a TabAdapter or null is accepted. Other members go further and cast the adapter to
        /// MenuTabAdapter.
        /// </summary>
        internal override PagerAdapter ListAdapter
        {
            get { return base.ListAdapter; }
            set
            {
                if (value != null)
                {
                    if (!(value is TabAdapter))
                        throw new System.Exception(nameof(TabMenuFragment) + " must have a " + nameof(TabAdapter) + ".");
                }
                base.ListAdapter = value;
            }
        }
        TabAdapter MyTabAdapter { get { return ListAdapter as TabAdapter; } }
        #endregion

        #region Layout

        /// <summary>
        /// Replaced by GetLayout on every UpdateRegularTabs. It is set in the same call as
        /// MyRegularTabsList, so InitialiseMenuTabs can write to it whenever that list is non-null.
        /// </summary>
        internal FlowLayout Layout { get; private set; }

        internal bool DisplayIcons { get; set; }

        internal virtual int TextCaptionId
        {
            get
            {
                // Picks one of two fixed view ids from DisplayIcons. GetTabContent and SetBadgeFor
                // use it to find the caption view inside a tab.
                return DisplayIcons ? 2131493114 : 2131492878;
            }
        }

        #region Data
        /// <summary>
        /// The data held by the current adapter, read through GetSafe. GetTabContent asks it for
        /// the item at each tab position.
        /// </summary>
        internal DWRoot MyRegularTabs
        {
            get { return (ListAdapter as MenuTabAdapter).GetSafe(t => t.MyData); }
        }
        /// <summary>
        /// Visible children ordered by Order, possibly cut short with a more tab added. GetItems
        /// yields it to the adapter.
        /// </summary>
        List<DWRoot> MyRegularTabsList;
        MenuButtonFactory MenuButtons;
        #endregion

        #endregion

        #region Update title
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TabMenuFragment"/> 
        /// update the ActionBar title.
        /// </summary>
        /// <value><c>true</c> if update title; otherwise, <c>false</c>.</value>
        internal bool UpdateTitle { get; set; }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Leaves ApplicationItem unset, so no tabs are built until an item is assigned.
        /// </summary>
        public TabMenuFragment() : this((DWRoot)null)
        {
        }

        /// <summary>
        /// The base starts with no adapter; UpdateMenus creates it later. ApplicationItem is
        /// assigned before MaxTabs, DisplayIcons and UpdateTitle, so the rebuild it triggers runs
        /// while those still hold their defaults.
        /// </summary>
        public TabMenuFragment(DWRoot application, int maxTabs = int.MaxValue, bool dispayIcons = true,
            bool updateTitle = true) : base((PagerAdapter)null, 0, true, true)
        {
            if (application != null)
                ApplicationItem = application;
            MaxTabs = maxTabs;
            DisplayIcons = dispayIcons;
            UpdateTitle = updateTitle;
        }

		/// <summary>
		/// Used by the Android runtime to wrap an existing Java instance; no tab state is set up.
		/// </summary>
		public TabMenuFragment(IntPtr p0, global::Android.Runtime.JniHandleOwnership p1)
			: base(p0, p1)
		{
		}
		#endregion

		#region Lifecycle
		public override void OnResume()
		{
			base.OnResume();
			// Paired with the removal in OnPause, so refresh events reach this fragment only while
			// it is resumed.
			ApplicationCore.RefreshApplicationAction += ApplicationRefreshed;
		}

		public override void OnPause()
		{
			base.OnPause();
			ApplicationCore.RefreshApplicationAction -= ApplicationRefreshed;
		}

		public override void OnRefreshChildrenItems()
		{
			// Clears each child's background before the base refresh, then redraws the tabs.
			ApplicationItem.Children.ForEach(r => r.MyAppearance.Background = 0); // make sure reset happens
			base.OnRefreshChildrenItems();
			RefreshTabs();
		}

		/// <summary>
		/// Handle menu change
		/// </summary>
		void ApplicationRefreshed(bool needNet)
		{
			// Paging stays on only when AllowSwipe and needNet are both true. The pager is touched
			// only through NotDestroyed.
			ViewPager.NotDestroyed(v => v.PagingEnabled = AllowSwipe && needNet);
		}

		/// <summary>
		/// Three cases. A hidden vertical alignment gets even 8.5 dp padding. A list where no tab
		/// has an image is centred with default margins and hidden icons. Otherwise items are
		/// bottom aligned with 6/15/18/15 dp padding and a 3 dp value in the third margin slot.
		/// MyRegularTabsList is refreshed before this runs, so the image check sees the current
		/// tabs.
		/// </summary>
		protected virtual FlowLayout GetLayout()
        {
			var result = new FlowLayout();
			result.LoadFrom(ApplicationItem, true);
			result.HorizontalAlignment = DWAlignment.ScaleToFill;
			result.IconAlignment = DWAlignment.ScaleAspectFit;
			if (result.VerticalAlignment == DWAlignment.Hide)
			{
				var scaledPaddingH = DpTopPixel(8.5f);
				result.Padding = new DWPadding(scaledPaddingH, scaledPaddingH, scaledPaddingH, scaledPaddingH);
			}
			else if (MyRegularTabsList == null || !MyRegularTabsList.Any(c => !string.IsNullOrEmpty(c.Image)))
			{
				result.VerticalAlignment = DWAlignment.Center;
				result.ItemMargin = DWPadding.Default;
				result.IconAlignment = DWAlignment.Hide;
			}
			else
			{
				result.VerticalAlignment = DWAlignment.Bottom;
                result.Padding = new DWPadding(DpTopPixel(6), DpTopPixel(15), DpTopPixel(18), DpTopPixel(15));
                result.ItemMargin = new DWPadding(0, 0, DpTopPixel(3), 0);
			}
			return result;
        }

        /// <summary>
        /// Builds the view for one tab. Icon mode uses MenuButtons, which UpdateMenus creates only
        /// when DisplayIcons is true. Text mode uses an image-text button. The minimum width splits
        /// the display width evenly: a 1080 px display with 4 tabs gives 270 px per tab.
        /// </summary>
        private View GetTabContent(int position)
        {
            var item = MyRegularTabs.TabItem(position);
            var style = ApplicationItem.MyAppearance;
            var result = DisplayIcons
                    ? MenuButtons.DataWidgetButton(item, true, false)
                    : GraphicComponents.ImageTextButton(style, item.Caption, DWButtonType.TabHeaderButton, null, Layout);
            result.ResetLayout();
            result.ApplyTextStyle(TabTextStyle);
            result.SetMinimumWidth((int)((float)GetDisplaySize().Width / (float)MyRegularTabsList.Count));
            var tabCaption = result.FindViewById(2131493288);
            if (tabCaption != null)
            {
                tabCaption.ApplyTextStyle(TabTextStyle);
                // A view's width is 0 before layout, so the caption is sized to the button only
                // after layout has run.
                tabCaption.RunAfterLayout(() => tabCaption.NotDestroyed(t => t.SetWidth(result.Width)), true);
            }
            if (DisplayIcons)
            {
                var textCaption = result.FindViewById<TextView>(TextCaptionId);
                if (textCaption != null)
                {
                    var captionScale = 10;
                    var captionSize = textCaption.Scalable(captionScale);
                    var captionMinSize = textCaption.ScalableMinSize(captionScale);
                }
            }
            // Runs only for items with a Name value, as InitialiseMenuTabs gives the more tab. The
            // icon colour falls back to the title colour at 35% alpha, and the selected colour
            // falls back to that icon colour.
            if (!string.IsNullOrEmpty(item[DWColumn.Name.ToString()]))
            {
                var defaultColor = style.GetColorValue(DWStyleAttribute.IconColor.ToString(), ColorHelper.WithAlpha(style.TitleColor, 0.35f));
                var defaultColorSelected = style.GetColorValue(DWStyleAttribute.IconSelectedColor.ToString(), defaultColor);
                result.FindViewById<DWImageView>(2131493147).SetImageDrawable(
                    ResourcesWithDpiSupport.GetSelectableDrawableFor(style, 2130837661, defaultColorSelected, style.IconColor));
            }
            return result;
        }

        /// <summary>
        /// Stops when the tab view is missing or destroyed. Otherwise it finds the caption view by
        /// TextCaptionId and requests an overlay view for the item's caption.
        /// </summary>
        protected void SetBadgeFor(int position, DWRoot tabMenuItem)
        {
            var selectedItemView = TabBar.GetTab(position);
            if (selectedItemView.IsNullOrDestroyed())
                return;
            var buttonDescription = selectedItemView.FindViewById<TextView>(TextCaptionId);
            var badge = buttonDescription.NotDestroyed(b => b.GetOverlayView(tabMenuItem.Caption, false));
        }
        #endregion

        #region Initialisation
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
			// Runs before the base call so the adapter can exist when the base sets up its views.
			// Exceptions from the base are logged and swallowed.
			UpdateMenus();
            try
            {
                base.OnViewCreated(view, savedInstanceState);
            }
            catch(System.Exception exception)
            {
                LogError("PI_ON_VIEW_CREATED", exception.ToString());
            }
        }

        /// <summary>
        /// Initialise fragment
        /// </summary>
        /// <param name="activity">Activity.</param>
		public override void OnAttach(Activity activity)
		{
			base.OnAttach(activity);
			// Tab initialisation needs the list built by an earlier ApplicationItem assignment.
			InitialiseMenuTabs();
		}

		/// <summary>
		/// Initialises another kind of tabs (menu tabs)
		/// </summary>
        protected virtual void InitialiseMenuTabs()
        {
            // With no tab list yet, neither BuildTab nor SwipeStarted is hooked.
            if (this.MyRegularTabsList == null)
            {
                return;
            }
            if (this.MyRegularTabsList.Count > MaxTabs)
            {
                // The more tab takes every tab from index MaxTabs - 1 onwards, and the visible
                // list keeps the ones before it. It is marked with a Name value, which makes
                // UpdateRegularTabs drop it from the children on the next rebuild.
                var menuTab = ApplicationItem.GetSubmenu(Translations.Texts["MoreTab"], typeof(MoreMenuFragment), true, null);
                menuTab[DWColumn.Name.ToString()] = DWCommandValue.FunctioneelMenu.ToStringText();
                menuTab.Children = MyRegularTabsList.Skip(MaxTabs - 1).ToList();
                MyRegularTabsList = MyRegularTabsList.Take(MaxTabs - 1).ToList();
                MyRegularTabsList.Add(menuTab);
            }
            // The layout weight equals the tab count, more tab included.
            Layout.RelativeLayoutWeight = MyRegularTabsList.Count;
            BuildTab += GetTabContent;
            SwipeStarted += TabPageSelected;
        }

        /// <summary>
        /// Used to get all the tabs for this fragment
        /// </summary>
        /// <returns>The sub items.</returns>
        System.Collections.Generic.IEnumerable<DWRoot> GetItems()
        {
            // Yields nothing when there is no item or it has no children. Otherwise it yields
            // MyRegularTabsList, which is not null at that point because the ApplicationItem
            // setter built it.
            if (ApplicationItem == null || ApplicationItem.Children.Count == 0)
                yield break;
            foreach (var item in MyRegularTabsList)
                yield return item;
        }
        #endregion

        #region Menu


		protected void UpdateRegularTabs()
		{
			// Removes every child with a non-empty Name value, such as an earlier more tab, before
			// recomputing.
			var remove = ApplicationItem.Children.RemoveAll(c => !string.IsNullOrEmpty(c[DWColumn.Name.ToString()]));
			// Leaves out the screensaver widget and invisible children, then sorts by Order.
			MyRegularTabsList = ApplicationItem.Children.Where(c => c.WidgetId != Widget.Screensaver.ToString() && c.Visible).OrderBy(d => d.Order).ToList();
			// Backgrounds are reset only while the fragment is shown; otherwise
			// OnRefreshChildrenItems resets them.
			if (IsShown)
				ApplicationItem.Children.ForEach(a => a.MyAppearance.Background = 0); // make sure reset happens
			Layout = GetLayout();
			// Layout heights under 33 are replaced by 50 dp.
			TabBarHeight = Layout.Height >= 33 ? Layout.Height : AndroidExtensions.DpToPixels(50);
			TabTransition = this.UnderlyingTransitionEffect;
			UpdateMenus();
			TabBar.NotDestroyed(t => t.NotifyDataSetChanged()); // refresh
		}

        private void UpdateMenus()
        {
            // Does nothing until the view exists and an item is set, which is why OnViewCreated
            // calls it again.
            if (!IsViewAvailable || ApplicationItem == null)
                return;
            if (DisplayIcons)
                MenuButtons = new MenuButtonFactory(Activity, ApplicationItem.MyAppearance, Layout);
            var roots = GetItems().GetSafe(items => items.ToArray());
            if (roots != null)
            {
                // The first call, or one after cleanup, creates the adapter. Later calls only
                // replace its Items.
                if (ListAdapter.IsCleaned())
                {
                    ListAdapter = new MenuTabAdapter(this, roots, null, null);
                    return;
                }
                (ListAdapter as MenuTabAdapter).Items = roots;
            }
        }

		/// <summary>
		/// Adds a child by caption, replacing an existing one
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="fragmentType">Fragment type.</param>
		/// <param name="caption">Caption.</param>
		/// <param name="unavailableData">Function data.</param>
		internal virtual DWRoot AddChildItem(Type fragmentType, string caption, object unavailableData = null)
		{
			// Replaces any child with the same caption and fragment type. The new submenu takes
			// the parent's caption first and is then renamed to the given one.
			var toRemove = ApplicationItem.Children.RemoveAll(s => s.Caption == caption && s.ControllerType == fragmentType);
			var result = ApplicationItem.GetSubmenu(ApplicationItem.Caption, fragmentType, true, unavailableData);
			result.Caption = caption;
			UpdateRegularTabs();
			return result;
		}

		/// <summary>
		/// Adds an existing child
		/// </summary>
		/// <param name="existingChild">Existing child.</param>
		internal virtual DWRoot AddChildItem(DWRoot existingChild)
		{
			// Inserts the child only if it is new. The passed child is returned either way, and
			// the tabs are rebuilt.
			var result = ApplicationItem.Children.TryInsertUniqueAtPositionIfNew(existingChild);
            UpdateRegularTabs();
			return existingChild;
		}

		/// <summary>
		/// Removes child menu item by caption
		/// </summary>
		/// <param name="caption">Caption.</param>
		internal virtual void RemoveChildItem(string caption)
		{
			// Removes every child with this caption, whatever its fragment type.
			var toRemove = ApplicationItem.Children.RemoveAll(s => s.Caption == caption);
			UpdateRegularTabs();
		}

        /// <summary>
        /// Checks if menu item with caption exists
        /// </summary>
        /// <returns><c>true</c>, if is contained in menu was Selectd, <c>false</c> otherwise.</returns>
        /// <param name="caption">Caption.</param>
        internal bool IsContainedInMenu(string caption)
        {
            return ApplicationItem.Children.Any(s => s.Caption == caption);
        }
        #endregion

        #region TabSelector
        /// <summary>
        /// Checks whether the tab is part of this menu
        /// </summary>
        /// <param name="tab">Tab.</param>
        public bool ContainsTab(DWRoot tab, bool smooth)
        {
            // Without a MenuTabAdapter every tab counts as contained.
            var adapter = ListAdapter as MenuTabAdapter;
            if (adapter != null)
                return adapter.Items.Contains(tab);
            return true;
        }

        /// <summary>
        /// Selects the tab
        /// </summary>
        /// <param name="tab">Tab.</param>
        public bool SelectTab(DWRoot tab, bool smooth)
        {
            // Without a MenuTabAdapter the index is 0. A tab that is not found is logged and the
            // method returns false.
            var adapter = ListAdapter as MenuTabAdapter;
            var index = adapter == null ? 0 : adapter.Items.IndexOf(tab);

            if (index != -1)
            {
                // Tabs within the limit are selected directly, and the adapter is refreshed if
                // TabState asks for it. Tabs past it select position MaxTabs and open the tab
                // through navigation: with MaxTabs 5 and index 7, tab 5 is selected and the item
                // is opened.
                if (index <= MaxTabs)
                {
                    if (TabState.UpdateFragmentOnOpen(tab))
                        adapter?.NotifyDataSetChanged();
                    SelectedTabIndex = index;
                }
                else
                {
                    SelectedTabIndex = MaxTabs;
                    ApplicationCore.OpenItem(tab, NavigationContext, null);
                }
            }
            else
            {
                IgnoredLogError(AnalyticsField.UnknownSubtab, tab.Caption, ApplicationItem.Caption);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes this tabmenu (and fragments)
        /// </summary>
        /// <param name="application">Application.</param>
        public void ChangeApplicationData(DWRoot application)
        {
            var adapter = ListAdapter as MenuTabAdapter;
            // Clears the background loading delay and returns to the first tab without animation.
            // The assignment that follows rebuilds the tabs only if the new item differs and is
            // not null.
            var delay = adapter.GetSafe(a => a.BackgroundLoadingDelay = 0);
            SelectTabAtIndex(0, false);
            ApplicationItem = application;
        }
        #endregion

        #region Item Selection
        void TabPageSelected(int position)
        {
            // Hooked to SwipeStarted in InitialiseMenuTabs. The redraw is sent to the UI thread.
            ApplicationCore.RunOnUiThread(RefreshTabs);
        }

        /// <summary>
        /// Shows the caption of the selected tab
        /// </summary>
        /// <param name="item">Item.</param>
        void TabItemSelected(DWRoot item)
        {
            ShowTitle(item.Caption);
        }
        #endregion
	}

	/// <summary>
	/// Same tab behaviour under other monikers, with icons and title updates off by default.
	/// </summary>
	[Moniker("Lijst", 2, "ButtonGroupHeader")]
    [Moniker("Menu", 4, "buttongroepheader")]
	[ClassKey("33474226-2310-42d6-8e25-3e5ac8e5362a", "Lijst met tabheader")]
	class VerticalTabMenu : TabMenuFragment
	{
        public VerticalTabMenu()
            : this(null)
        { }
        public VerticalTabMenu(DWRoot application, int maxTabs = int.MaxValue, bool dispayIcons = false,
            bool updateTitle = false)
            : base(application, maxTabs, dispayIcons, updateTitle)
        { }

        public VerticalTabMenu(IntPtr p0, global::Android.Runtime.JniHandleOwnership p1)
            : base(p0, p1)
		{
		}
	}
}
