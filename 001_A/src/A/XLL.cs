/*
 * Turns an application item's children into a tab bar with one pager page per tab. Setting
 * ApplicationItem runs QP, which drops children carrying a certain key, collects the visible
 * non-AppInfo children sorted by Order, rebuilds the tab layout through SFN, and refreshes the
 * adapter and tab bar. On attach DFN folds tabs beyond MaxTabs into an added item and hooks
 * CreateTab and OnPageChanged. BFN and CFN change the children and rerun QP, ZLN selects a tab for
 * an item, and paging is toggled through BX.H only while the fragment is resumed.
 */
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Components.Views;
using Pelvedor.Core.Navigation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Pelvedor.AndroidExtensions;

namespace A
{
    [CN("Menu", 1, "tabbar")]
    internal partial class XLL : KAK, EYL, TCN, HWL
    {
        private int maxTabs;
        private MenuLayoutData layout;
        private bool displayIcons;
        private bool updateTitle;
        private List<GPL> tabItems;
        private OQL tabButtons;
        public XLL(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        /// <summary>
        /// Defaults to no item, unlimited tabs, icons shown and title updates on.
        /// </summary>
        public XLL() : this(null, int.MaxValue, true, true) { }

        public XLL(GPL item, int maxTabs = int.MaxValue, bool displayIcons = true, bool updateTitle = true) : base(null)
        {
            // A null item leaves ApplicationItem unset, since the setter ignores null anyway.
            if (item != null) { this.ApplicationItem = item; }
            MaxTabs = maxTabs;
            DisplayIcons = displayIcons;
            UpdateTitle = updateTitle;
        }

        internal int MaxTabs
        {
            get => maxTabs;
            set => maxTabs = value;
        }

        internal virtual TransitionEffect XFN
        {
            get => XM.Z(this.ApplicationItem, OJK.N(42126));
        }

        public new GPL ApplicationItem
        {
            get => base.ApplicationItem;
            set
            {
                // Assigning the same instance or null does nothing, so QP only reruns for a new
                // item.
                if (!object.ReferenceEquals(base.ApplicationItem, value))
                {
                    if (value != null)
                    {
                        base.ApplicationItem = value;
                        QP();
                    }
                }
            }
        }

        internal override PagerAdapter KE
        {
            get => base.KE;
            set
            {
                if (value != null)
                {
                    // Only PR adapters are accepted, any other type throws; null is allowed and
                    // clears the adapter.
                    if (!(value is PR))
                    {
                        throw new Exception(OJK.N(66374));
                    }
                }

                base.KE = value;
            }
        }

        private PR TabAdapter => this.KE as PR;

        internal MenuLayoutData Layout
        {
            get => layout;
            private set => layout = value;
        }

        internal bool DisplayIcons
        {
            get => displayIcons;
            set => displayIcons = value;
        }

        internal virtual int YFN
        {
            // The label view id depends on DisplayIcons; CreateTab and YIN(int, GPL) use it to
            // find a tab's caption TextView.
            get => DisplayIcons ? 2131493114 : 2131492878;
        }

        internal GPL CurrentItem => WG.Q<YRN, GPL>(this.KE, YIN);

        internal bool UpdateTitle
        {
            get => updateTitle;
            set => updateTitle = value;
        }

        public override void OnResume()
        {
            base.OnResume();

            BX.H += SetPagingEnabled;
        }

        public override void OnPause()
        {
            base.OnPause();

            BX.H -= SetPagingEnabled;
        }

        public override void EVL()
        {
            // Each child's OT.C is reset to 0 before the base call.
            ApplicationItem.Children.ForEach(item => item.OT.C = 0);

            base.EVL();

            YIN();
        }

        private void SetPagingEnabled(bool enabled)
        {
            var result = ViewPager.NotDestroyed(pager =>
            {
                // Paging is on only when WKN and the requested value are both true.
                return pager.PagingEnabled = this.WKN && enabled;
            });
        }

        protected virtual MenuLayoutData SFN()
        {
            MenuLayoutData tabLayout = new MenuLayoutData();
            bool loaded = tabLayout.ParsMenuWeergave(this.ApplicationItem);
            tabLayout.ItemImageAlignment = DWAlignment.ScaleToFill;
            tabLayout.IconAlignment = DWAlignment.ScaleAspectFit;

            // Three cases: hidden text gets uniform icon padding; tabs with no image anywhere get
            // centered text and a hidden icon; otherwise text sits at the bottom with uneven icon
            // padding.
            if (tabLayout.TextAlignment == DWAlignment.Hide)
            {
                int padding = XM.Z(8.5f);
                tabLayout.IconPadding = new DWPadding(padding, padding, padding, padding);
            }
            else if (tabItems == null || tabItems.FirstOrDefault(item => !string.IsNullOrEmpty(item.Image)) == null)
            {
                tabLayout.TextAlignment = DWAlignment.Center;
                tabLayout.TextPadding = DWPadding.av_;
                tabLayout.IconAlignment = DWAlignment.Hide;
            }
            else
            {
                int right = XM.G(18);
                int left = XM.G(6);
                int vertical = XM.G(15);
                tabLayout.TextAlignment = DWAlignment.Bottom;
                tabLayout.IconPadding = new DWPadding(left, vertical, right, vertical);
                tabLayout.TextPadding = new DWPadding(0, 0, XM.G(3), 0);
            }

            return tabLayout;
        }

        private Android.Views.View CreateTab(int position)
        {
            var item = TabAdapter.BL(position);
            var style = ApplicationItem.OT;
            Android.Views.View view;

            // Without icons a plain tab header button is built; with icons tabButtons builds it,
            // which UpdateAdapter creates only when DisplayIcons is set.
            if (!DisplayIcons)
            {
                view = DYN.N(style, item.Caption, DWButtonType.TabHeaderButton, null, Layout);
            }
            else
            {
                view = tabButtons.C(item, true);
            }

            view.Y();
            Android.Views.View wrapped = view.D(((KAK)this).YIN);

            // Example: a 1080-wide screen with 4 tabs gives each tab a minimum width of 270.
            int width = (int)(XM.agl().Width / (float)tabItems.Count);
            view.SetMinimumWidth(width);

            var redDot = view.FindViewById(2131493288);

            if (redDot != null)
            {
                var wrappedDot = redDot.D(((KAK)this).YIN);
                redDot.T(() => redDot.NotDestroyed(dot => dot.Y(view.Width)), true);
            }

            if (DisplayIcons)
            {
                var label = view.FindViewById<TextView>(YFN);

                if (label != null)
                {
                    int size = 10;

                    var first = label.T(size);
                    var second = label.I(size);
                }
            }

            // Items carrying this key, as DFN sets on its added item, get a disclosure drawable
            // whose color falls back through two style lookups to TitleColor with 0.35f.
            if (!string.IsNullOrEmpty(item[OJK.N(66497)]))
            {
                var color = style.C(OJK.N(65377), style.C(OJK.N(14771), UG.Q(style.TitleColor, 0.35f)));
                var disclosure = QE.I(style, 2130837661, color, style.IconColor);
                view.FindViewById<DWImageView>(2131493147).SetImageDrawable(disclosure);
            }

            return view;
        }

        protected void YIN(int index, GPL item)
        {
            // Destroyed tabs are skipped; otherwise the caption label is set to the item's
            // caption.
            Android.Views.View tab = TabBar.GetTab(index);

            if (!tab.aje())
            {
                TextView label = tab.FindViewById<TextView>(YFN).NotDestroyed(text => text.ajh(item.Caption));
            }
        }

        public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
            // The adapter is set up before the base call, whose exceptions are logged and not
            // rethrown.
            UpdateAdapter();

            try
            {
                base.OnViewCreated(view, savedInstanceState);
            }
            catch (Exception exception)
            {
                YK log = YK.G("Exception thrown while calling FragmentPagerAdapter teardown:{1}", exception.ToString());
            }
        }

        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);

            DFN();
        }

        protected virtual void DFN()
        {
            if (tabItems == null) { return; }

            // Example: 7 tab items with MaxTabs 5 keep the first 4, move items 5 to 7 into the new
            // item's children, and add it as the fifth tab; the default int.MaxValue never
            // triggers this.
            if (tabItems.Count > MaxTabs)
            {
                GPL moreItem = ApplicationItem.BT(AK.J[OJK.N(66589)], typeof(UQL), true);
                moreItem[OJK.N(66497)] = OJK.N(66598);
                moreItem.Children = tabItems.Skip(MaxTabs - 1).ToList();

                tabItems = tabItems.Take(MaxTabs - 1).ToList();
                tabItems.Add(moreItem);
            }

            // Columns follows the final tab count, including any added item.
            Layout.Columns = (float)tabItems.Count;

            QL += CreateTab;
            V += OnPageChanged;
        }

        private IEnumerable<GPL> GetTabItems()
        {
            // Yields tabItems lazily, and only when the application item has at least one child.
            if (ApplicationItem != null)
            {
                var children = ApplicationItem.Children;

                if (children.Count > 0)
                {
                    foreach (var item in tabItems)
                    {
                        yield return item;
                    }
                }
            }
        }

        protected void QP()
        {
            // Children carrying this key are removed before the tab list is rebuilt from the
            // remaining children.
            var removed = this.ApplicationItem.Children.RemoveAll(item => !string.IsNullOrEmpty(item[OJK.N(66497)]));
            // AppInfo widgets and hidden children never become tabs.
            tabItems = ApplicationItem.Children.Where(item => item.WidgetId != Pelvedor.Environment.Widgets.AppInfo.ToString() && item.Visible).OrderBy(item => item.Order).ToList();

            if (IsShown)
            {
                ApplicationItem.Children.ForEach(item => item.OT.C = 0);
            }

            Layout = SFN();
            base.YIN = Layout.CellHeight >= 33 ? Layout.CellHeight : 50.Ios();
            base.YIN = this.XFN;

            UpdateAdapter();

            TabBar.NotDestroyed(tabBar =>
            {
                tabBar.NotifyDataSetChanged();
            });
        }

        private void UpdateAdapter()
        {
            // Does nothing until the view exists and an item is set; OnViewCreated calls it again
            // once the view is available.
            if (!IsViewAvailable || ApplicationItem == null) { return; }

            if (DisplayIcons)
            {
                tabButtons = new OQL(base.Activity, ApplicationItem.OT, Layout);
            }

            var items = WG.Q<IEnumerable<GPL>, GPL[]>(GetTabItems(), tabs => tabs.ToArray());

            if (items != null)
            {
                // A new YRN is created when the AndroidExtensions.T check on KE is true; otherwise
                // the existing adapter's EL gets the new items.
                if (AndroidExtensions.T(KE))
                {
                    KE = new YRN(this, items);
                }
                else
                {
                    (KE as YRN).EL = items;
                }
            }
        }

        internal virtual GPL BFN(Type controllerType, string caption, object argument = null)
        {
            // Children with the same caption and controller type are removed first, so a repeated
            // call replaces the tab rather than adding a second.
            var removed = ApplicationItem.Children.RemoveAll(item => item.Caption == caption && item.ControllerType == controllerType);

            GPL added = ApplicationItem.BT(ApplicationItem.Caption, controllerType, true, argument);
            added.Caption = caption;

            QP();

            return added;
        }

        internal virtual GPL BFN(GPL item)
        {
            // Returns the passed item after adding it through WG.N and rerunning QP.
            var added = WG.N(ApplicationItem.Children, item);
            QP();
            return item;
        }

        internal virtual void CFN(string caption)
        {
            // Removes every child with that caption, whatever its controller type.
            int removed = ApplicationItem.Children.RemoveAll(item => item.Caption == caption);

            QP();
        }

        internal bool YIN(string caption)
        {
            return ApplicationItem.Children.Any(item => item.Caption == caption);
        }

        public bool OLN(GPL item, bool animated)
        {
            // Without a YRN adapter every item is reported as present.
            var adapter = this.KE as YRN;

            if (adapter != null)
            {
                return adapter.EL.Contains(item);
            }

            return true;
        }

        public bool ZLN(GPL item, bool animated)
        {
            var adapter = this.KE as YRN;
            // Without an adapter the index is 0, so the selection path below runs with a null
            // adapter, hence the null-conditional call.
            var index = adapter == null ? 0 : adapter.EL.IndexOf(item);

            if (index != -1)
            {
                // Items within MaxTabs are selected directly; beyond it the position MaxTabs is
                // selected and the item is opened as an activity.
                if (index <= MaxTabs)
                {
                    if (VZ.T(item)) { adapter?.NotifyDataSetChanged(); }
                    this.CLN = index;
                }
                else
                {
                    this.CLN = MaxTabs;
                    UIManager.StartActivity(item, ((OO)this).Context, null);
                }
            }
            else
            {
                // An item not among the tabs is logged and reported as not shown.
                var log = YK.U(OJK.N(66619), item.Caption, ApplicationItem.Caption);
                return false;
            }

            return true;
        }

        public void BLN(GPL item)
        {
            var adapter = this.KE as YRN;
            // The background loading delay is zeroed and tab 0 selected before ApplicationItem is
            // replaced, which reruns QP.
            var delay = WG.Q<YRN, int>(adapter, pagerAdapter => pagerAdapter.BackgroundLoadingDelay = 0);
            this.YIN(0, false);
            ApplicationItem = item;
        }

        /// <summary>
        /// The page change itself is ignored; YIN runs through BX.IL.
        /// </summary>
        private void OnPageChanged(int position) => BX.IL(YIN);

        private void ShowTitle(GPL item) => FQN(item.Caption);
    }
}
