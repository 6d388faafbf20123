/*
 * A tabbed menu fragment that shows the visible children of its ApplicationItem as pager tabs,
 * grouping any beyond MaxTabs under a generated "More" tab. Assigning ApplicationItem, or adding
 * or removing tabs, runs Update, which rebuilds the ordered tab list, layout and bar height and
 * then Display, which pushes the list into a WidgetsAdapter. Attaching runs InitTabbar, which
 * groups the tabs, sets the column count and hooks tab creation and title updates. Tab views are
 * built on demand by CreateTab from the adapter's items, and the page title follows the active tab
 * while UpdateTitle is set.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Animation;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Components.Fragments;
using Pelvedor.Components.Views;
using Pelvedor.Core.Adapters;
using Pelvedor.Core.Interfaces;
using Pelvedor.Core.Navigation;
using Pelvedor.Helpers;
using NineOldAndroids.View;
using System;
using System.Collections.Generic;
using System.Linq;
using Environment = Pelvedor.Environment;

namespace Pelvedor
{
    [Widget("Menu", 1, "tabbar")]
    class MenuTabbar : Pelvedor.Components.Fragments.TabMenuFragment, ISupportsApplicationItem, ICustomNavigation, IAMUpdateable
    {
        internal int MaxTabs { get; set; }

        internal virtual TransitionEffect TransitionEffect => Theme.DetailTransition(ApplicationItem, "DetailPageNavigation");

        public new ApplicationItem ApplicationItem
        {
            get { return base.ApplicationItem; }
            set
            {
                // Null and same-value assignments are ignored, so Update runs only for a real
                // change of item.
                if (base.ApplicationItem != value && value != null)
                {
                    base.ApplicationItem = value;
                    Update();
                }
            }
        }

        internal override PagerAdapter Adapter
        {
            get
            {
                return base.Adapter;
            }
            set
            {
                // CreateTab reads its items through IApplicationItemProvider, so any non-null
                // adapter must implement it; null is still accepted.
                if (value != null && !(value is IApplicationItemProvider))
                {
                    throw new Exception("Adapter does not implement IApplicationItemProvider interface");
                }

                base.Adapter = value;
            }
        }

        private IApplicationItemProvider AppItemsAdapter => Adapter as IApplicationItemProvider;

        List<ApplicationItem> _datasource;
        MenuItems _items;
        internal MenuLayoutData Layout { get; private set; }
        internal bool DisplayIcons { get; set; }
        internal virtual int TitleId => DisplayIcons ? Resource.Id.text1 : Resource.Id.btn_Label;
        /// <summary>
        /// Null when the adapter is not a WidgetsAdapter or no item sits at CurrentItem.
        /// </summary>
        internal ApplicationItem ActiveItem => Adapter.Is<WidgetsAdapter, ApplicationItem>(a => a.ApplicationItems.GetOrDefault(CurrentItem));

        internal bool UpdateTitle { get; set; }

        public MenuTabbar(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public MenuTabbar() : this(null) { }

        public MenuTabbar(ApplicationItem appItem, int maxTabs = int.MaxValue, bool displayIcons = true, bool updateTitle = true) : base(null)
        {
            // ApplicationItem is set before MaxTabs, so the Update it triggers sees MaxTabs as 0;
            // Update skips grouping while Activity is null and leaves it to InitTabbar.
            if(appItem != null)
                ApplicationItem = appItem;

            MaxTabs = maxTabs;
            DisplayIcons = displayIcons;
            UpdateTitle = updateTitle;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed on resume and removed on pause, so a paused tabbar does not react to
            // gesture changes.
            UIManager.OnNavigationGesturesChanged += OnNavigationGesturesChanged;
        }

        public override void OnPause()
        {
            base.OnPause();
            UIManager.OnNavigationGesturesChanged -= OnNavigationGesturesChanged;
        }

        public override void OnShow()
        {
            // Top margins are cleared before base.OnShow lays out the child pages.
            ApplicationItem.Children.ForEach(c => c.Style.ContentTopMargin = 0);
            base.OnShow();
            HandleTitle();
        }

        private void OnNavigationGesturesChanged(bool enabled)
        {
            // Paging stays on only while both this fragment's PagingEnabled and the global gesture
            // setting are true.
            ViewPager.NotDestroyed(vp => vp.PagingEnabled = PagingEnabled && enabled);
        }

        /// <summary>
        /// Three cases: hidden text gives an even icon padding of 8.5 converted units; no
        /// datasource or no item with an image gives centred text with the icon hidden; otherwise
        /// text goes to the bottom with icon padding built from 6, 15 and 18 units.
        /// </summary>
        protected virtual MenuLayoutData ParseLayout()
        {
            var laymenu = new MenuLayoutData();
            laymenu.ParsMenuWeergave(ApplicationItem);
            laymenu.ItemImageAlignment = DWAlignment.ScaleToFill;
            laymenu.IconAlignment = DWAlignment.ScaleAspectFit;

            // Update rebuilds _datasource before calling this, so the image check sees the current
            // visible tabs.
            if (laymenu.TextAlignment == DWAlignment.Hide)
            {
                var val = Theme.ConvertDimension(8.5f);
                laymenu.IconPadding = new DWPadding(val, val, val, val);
            }
            else if (_datasource == null || _datasource.FirstOrDefault(i => !String.IsNullOrEmpty(i.Image)) == null)
            {
                laymenu.TextAlignment = DWAlignment.Center;
                laymenu.TextPadding = DWPadding.Zero;
                laymenu.IconAlignment = DWAlignment.Hide;
            }
            else
            {
                var desiredIconWidth = Theme.ConvertDimension(18);
                var marginLeftForIcon = Theme.ConvertDimension(6);
                var marginIcon = Theme.ConvertDimension(15);
                
                laymenu.TextAlignment = DWAlignment.Bottom;

                laymenu.IconPadding = new DWPadding(marginLeftForIcon, marginIcon, desiredIconWidth, marginIcon);
                laymenu.TextPadding = new DWPadding(0, 0, Theme.ConvertDimension(3), 0);
            }

            return laymenu;
        }

        private View CreateTab(int index)
        {
            var item = AppItemsAdapter.GetApplicationItem(index);
            var style = ApplicationItem.Style;
            // _items is only created by Display when DisplayIcons is true, which is the branch
            // that uses it.
            var tabView = DisplayIcons ? _items.MakeTabItem(item, true, false) : UIHelpers.CreateTabView(style, item.Caption, DWButtonType.TabHeaderButton, null, Layout);

            tabView.WrapContentWidth();
            tabView.SetHeight(BarHeight);

            // Each tab is at least an equal share of the window width, for example 1080 pixels
            // over 5 tabs gives 216.
            var tabWidth = (int)((global::Pelvedor.Theme.GetWindowDimensions().Width / (float)_datasource.Count));
            tabView.SetMinimumWidth(tabWidth);

            var background = tabView.FindViewById(Resource.Id.background);
            if (background != null)
            {
                background.SetHeight(BarHeight);
                // The tab's final width is only known after layout, so the background is sized
                // then.
                background.OnLayout(() => background.NotDestroyed(b => b.SetWidth(tabView.Width)));
            }

            if (DisplayIcons)
            {
                var txtTitle = tabView.FindViewById<TextView>(TitleId);
                if (txtTitle != null)
                {
                    var padding = 10;

                    txtTitle.SetMarginLeft(padding);
                    txtTitle.SetMarginRight(padding);
                }
            }

            // The generated "More" tab gets the more icon, highlighted with IconSelectedColor,
            // else CellSelectionColor, else the title colour at 35% alpha.
            if (!String.IsNullOrEmpty(item["CustomMoreTab"]))
            {
                var highlight = style.ColorWithFallback("IconSelectedColor", style.ColorWithFallback("CellSelectionColor", style.TitleColor.FromAlpha(0.35f)));
                tabView.FindViewById<DWImageView>(Resource.Id.moreicon)
                   .SetImageDrawable(style.GetColoredIcon(Resource.Drawable.moreBtn, highlight, style.IconColor));
            }

            return tabView;
        }

        protected void UpdateTab(int position, ApplicationItem item)
        {
            var tab = TabBar.GetTab(position);
            // Destroyed tab views are skipped, so the caption is only set on a live tab.
            if (tab.IsDestroyed())
                return;

            tab.FindViewById<TextView>(TitleId).NotDestroyed(t => t.SetNormalText(item.Caption));
        }

        public override void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
        {
            // Display runs first so the adapter exists before the base class builds the pager;
            // failures in the base setup are logged, not rethrown.
            Display();

            try
            {
                base.OnViewCreated(view, savedInstanceState);
            }
            catch (Exception ex)
            {
                Log.Error("Error displaying MenuTabbar: {0}", ex.ToString());
            }
        }

        public override void OnAttach(global::Android.App.Activity activity)
        {
            base.OnAttach(activity);
            InitTabbar();
        }

        protected virtual void InitTabbar()
        {
            // With no ApplicationItem assigned yet there is nothing to group and no handlers are
            // attached.
            if (_datasource == null)
                return;

            GroupTabs();
            // Columns is taken after grouping, so it counts the "More" tab rather than the items
            // moved under it.
            Layout.Columns = _datasource.Count;

            OnCreateCustomTabView += CreateTab;
            // Each tab change refreshes the page title through UIManager.Execute.
            OnTabChanged += i => UIManager.Execute(HandleTitle);
        }

        private void GroupTabs()
        {
            // With 7 tabs and MaxTabs 5, items 4 to 6 move under "More", leaving 4 tabs plus
            // "More", 5 in all.
            if (_datasource.Count > MaxTabs)
            {
                var more = ApplicationItem.CreateChild(L.S["More"], typeof(MenuList), true);
                more["CustomMoreTab"] = "dummyinput";
                more.Children = _datasource.Skip(MaxTabs - 1).ToList();

                _datasource = _datasource.Take(MaxTabs - 1).ToList();
                _datasource.Add(more);
            }
        }

        private void HandleTitle()
        {
            // Nothing happens while UpdateTitle is off, the tabbar is hidden or no active item
            // exists.
            if (UpdateTitle && IsShown)
                ActiveItem.NotNull(i => SetTitle(i.Caption));
        }

        /// <summary>
        /// Yields the grouped _datasource, not the raw children, and yields nothing when there is
        /// no ApplicationItem or it has no children.
        /// </summary>
        private IEnumerable<ApplicationItem> ResolveMenuItems()
        {
            if (ApplicationItem != null)
            {
                if (ApplicationItem.Children.Count == 0)
                    yield break;

                foreach (var appItem in _datasource)
                    yield return appItem;
            }
        }

        protected void Update()
        {
            //Remove the custom 'more' entry.
            ApplicationItem.Children.RemoveAll(item => !String.IsNullOrEmpty(item["CustomMoreTab"]));

            // AppInfo widgets and hidden items never become tabs; the rest are ordered by Order.
            _datasource = ApplicationItem.Children
                .Where(i => i.WidgetId != Environment.Widgets.AppInfo.ToString() && i.Visible)
                .OrderBy(i => i.Order)
                .ToList();

            if (IsShown)
                ApplicationItem.Children.ForEach(c => c.Style.ContentTopMargin = 0);

            Layout         = ParseLayout();
            // Once attached (MaxTabs is set by then), the tabs past MaxTabs go under "More" again.
            if (Activity != null)
                GroupTabs();
            // A cell height below 33 falls back to the default bar height.
            BarHeight      = Layout.CellHeight >= 33 ? Layout.CellHeight : AndroidExtensions.Ios(50);
            Transition     = TransitionEffect;

            Display();

            // The tab bar is refreshed last so it reads the rebuilt list and layout.
            TabBar.NotDestroyed(tb => tb.NotifyDataSetChanged());
        }

        private void Display()
        {
            // Before the view exists, or with no item, the adapter is left as is; OnViewCreated
            // calls this again later.
            if (!IsViewAvailable || ApplicationItem == null)
            {
                return;
            }

            if (DisplayIcons)
            {
                _items = new MenuItems(Activity, ApplicationItem.Style, Layout);
            }

            ResolveMenuItems().NotNull(i =>
            {
                var apps = i.ToArray();

                // A disposed adapter is replaced; otherwise the existing one, taken as a
                // WidgetsAdapter, gets the new item array.
                if (Adapter.IsDisposed())
                {
                    Adapter = new WidgetsAdapter(this, apps);
                }
                else
                {
                    (Adapter as WidgetsAdapter).ApplicationItems = apps;
                }
            });
        }

        /// <summary>
        /// A tab with the same caption and controller type is replaced rather than duplicated; the
        /// child's caption from CreateChild is then overwritten.
        /// </summary>
        internal virtual ApplicationItem AddTab(Type control, string caption, object dataObject = null)
        {
            //Remove previous tab item (if exists)
            ApplicationItem.Children.RemoveAll(i => i.Caption == caption && i.ControllerType == control);

            var newAppItem = ApplicationItem.CreateChild(ApplicationItem.Caption, control, true, dataObject);
            newAppItem.Caption = caption;

            Update();

            return newAppItem;
        }

        internal virtual ApplicationItem AddTab(ApplicationItem item)
        {
            // AddUnique keeps the same item from being added twice before the rebuild.
            ApplicationItem.Children.AddUnique(item);
            Update();

            return item;
        }

        internal virtual void RemoveTab(string title)
        {
            // Every child with this caption is removed, not just the first.
            ApplicationItem.Children.RemoveAll(i => i.Caption == title);
            Update();
        }

        internal bool HasTab(string title)
        {
            // Checks all children, so hidden, AppInfo and "More"-grouped items also count.
            return ApplicationItem.Children.Any(i => i.Caption == title);
        }

        public bool PopChild(ApplicationItem item, bool animated)
        {
            var adapter = Adapter as WidgetsAdapter;
            // True when there is no WidgetsAdapter or the item is one of the current tabs.
            return adapter == null || adapter.ApplicationItems.Contains(item);
        }

        public bool NavigateToChild(ApplicationItem item, bool animated)
        {
            var adapter = Adapter as WidgetsAdapter;
            // Without a WidgetsAdapter the index falls back to 0.
            var idx = adapter == null ? 0 : adapter.ApplicationItems.IndexOf(item);

            if (idx != -1)
            {
                // An index within MaxTabs selects that page; an invalid item first refreshes the
                // adapter so its page is rebuilt.
                if (idx <= MaxTabs)
                {
                    if (item.IsInvalid())
                        adapter?.NotifyDataSetChanged();

                    CurrentItem = idx;
                }
                else
                {
                    // Otherwise the tab at MaxTabs is selected and the item opens in its own
                    // activity.
                    CurrentItem = MaxTabs;
                    UIManager.StartActivity(item, Context);
                }
            }
            else
            {
                Log.Warning("MenuTabbar.NavigateToChild() failed, item [{0}] is not a child of: {1}", item.Caption, ApplicationItem.Caption);
                return false;
            }

            return true;
        }

        public void UpdateFromApplicationItem(ApplicationItem newItem)
        {
            (Adapter as WidgetsAdapter).NotNull(a => a.BackgroundLoadingDelay = 0);
            // The pager returns to the first page without animation before the new item rebuilds
            // the tabs through the ApplicationItem setter.
            SetCurrentItem(0, false);

            ApplicationItem = newItem;
        }
    }
}
