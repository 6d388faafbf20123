/*
 * Runs an activity with a sliding side menu that lists the children of its ApplicationItem, and a
 * stacked view pager that shows one page per leaf child. OnCreate runs the item's script, reads
 * menu settings and style colors, and flattens the visible children into allItems (menu rows) and
 * pageItems (pager pages). It then inflates the menu, builds the list, background and action bar,
 * and creates the pager. Menu clicks, pager swipes and RBI all go through LoadSection, which
 * updates currentItem and restyles the menu and action bar. slidingHelper must receive OnCreate,
 * OnPostCreate and OnSaveInstanceState in step with the activity, and every content view is
 * registered with it.
 */
using JQU = Pelvedor.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components.Views;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Scripting;

namespace A
{
    [UCU("Menu", 23, "Tree")]
    [UCU("Menu", 15, "Zij Navigatie")]
    [Activity(ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden),
        WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    internal sealed partial class PMU : GNU, HD, WQU, WD
    {
        /// <summary>
        /// Assigned only by the parameterless constructor. The lifecycle overrides and
        /// SetContentView forward to it, and JVI obtains the sliding menu from it.
        /// </summary>
        private SlidingActivityHelper slidingHelper;
        private Bundle savedState;
        private View menuView;
        private ListView menuList;
        private Color iconColor;
        private Color selectedIconColor;
        private Color oddRowColor;
        private Color bodyColor;
        private Color titleColor;
        private Color subTitleColor;
        private Color secondaryIconColor;
        private Color selectionColor;
        private Color evenRowColor;
        private StackedViewPager pager;
        private TC pagerAdapter;
        /// <summary>
        /// Every item AddItems visited, in depth-first order, including group headers. The menu
        /// adapter, IsLeafItem and GetMenuWidth read it.
        /// </summary>
        private List<ApplicationItem> allItems;
        /// <summary>
        /// Only the items that became pages. Pager position i is pageItems[i], so SelectPage finds
        /// a page with IndexOf.
        /// </summary>
        private List<ApplicationItem> pageItems;
        /// <summary>
        /// The item whose section is loaded. YQI uses it to decide which row gets the selection
        /// colors.
        /// </summary>
        private ApplicationItem currentItem;
        /// <summary>
        /// The last item passed to SelectPage. ShowCurrentSection compares currentItem with it to
        /// skip a repeated selection.
        /// </summary>
        private ApplicationItem requestedItem;
        /// <summary>
        /// The first page item found by AddItems; OnCreate loads it as the start page.
        /// </summary>
        private ApplicationItem firstItem;
        private UHI menuSettings;
        private ScriptEngine scriptEngine;
        /// <summary>
        /// Top-level children are added at depth 1, and groups expand only while depth &lt;
        /// maxDepth. With this default of 1 no group is expanded unless menuSettings raises the
        /// limit.
        /// </summary>
        private int maxDepth = 1;

        public PMU(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        public PMU()
        {
            slidingHelper = new SlidingActivityHelper(this);
        }

        public int MaxMenuDepth
        {
            get { return maxDepth; }
        }

        public ApplicationItem TZI
        {
            get { return currentItem; }
        }

        /// <summary>
        /// Flattens items depth-first. An item whose Widget equals WEB.U(91112) is a group while
        /// depth &lt; maxDepth: its children follow it directly in allItems at depth + 1, and it
        /// gets no page. Any other item, including a group at the depth limit, becomes a page.
        /// Example with maxDepth 2 and children [G(a, b), c]: allItems is [G, a, b, c] and
        /// pageItems is [a, b, c].
        /// </summary>
        private void AddItems(List<ApplicationItem> items, int depth)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                try
                {
                    // Added before the group test so that group headers still appear as menu rows.
                    allItems.Add(item);
                    if (string.Equals(item.Widget, WEB.U(91112)) && depth < maxDepth)
                    {
                        AddItems(item.Children, depth + 1);
                        continue;
                    }

                    // Only page items get Style.Z set from base.TZI; group headers keep their
                    // style.
                    item.Style.Z = base.TZI;
                    pageItems.Add(item);
                    if (firstItem == null)
                    {
                        firstItem = item;
                    }
                }
                catch (System.Exception exception)
                {
                    // A failure on one item is logged and the loop moves on to the next item, so
                    // one bad child does not empty the menu.
                    ZWI z = ZWI.H(WEB.U(199225), new object[] { exception.ToString() });
                }
            }
        }

        /// <summary>
        /// Runs ApplicationItem.Script once per creation. A new ScriptEngine parses it, receives a
        /// ScreenProxy for this activity under the name WEB.U(102886), and has event WEB.U(104953)
        /// executed. Errors are logged and not rethrown, so OnCreate carries on.
        /// </summary>
        protected void NRI()
        {
            if (ApplicationItem == null || string.IsNullOrEmpty(ApplicationItem.Script))
            {
                return;
            }

            try
            {
                scriptEngine = new ScriptEngine(null);
                scriptEngine.ParseScript(ApplicationItem.Script);
                scriptEngine.AddVariable(WEB.U(102886), SBI());
                scriptEngine.ExecuteEvent(WEB.U(102886), WEB.U(104953), null, 0);
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.NU(WEB.U(199304), new object[] { exception.ToString() });
            }
        }

        internal ScreenProxy SBI()
        {
            return new ScreenProxy(this);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.savedState = savedInstanceState;
            // Without an ApplicationItem nothing is built, and every later step is skipped.
            if (ApplicationItem == null)
            {
                return;
            }

            // The script runs before the settings and colors are read.
            NRI();

            menuSettings = new UHI();
            // Settings are kept only if YU succeeds. Elsewhere a null menuSettings means the
            // defaults: depth 1, default text size and the default row height.
            if (!menuSettings.YU(ApplicationItem, true))
            {
                menuSettings = null;
            }

            if (menuSettings != null)
            {
                maxDepth = menuSettings.I;
            }

            iconColor = ApplicationItem.Style.IconColor;
            titleColor = ApplicationItem.Style.TitleColor;
            subTitleColor = ApplicationItem.Style.SubTitleColor;
            // Set from the same IconColor as iconColor.
            secondaryIconColor = ApplicationItem.Style.IconColor;
            bodyColor = ApplicationItem.Style.BodyColor;
            evenRowColor = ApplicationItem.Style.Z[WEB.U(123002)];
            oddRowColor = ApplicationItem.Style.Z[WEB.U(122941)];

            // Uses the explicit style value when Y reports the key present; otherwise derives the
            // color from TitleColor through VRU.I with 0.35f.
            selectionColor = ApplicationItem.Style.Y(WEB.U(82375), true)
                ? ApplicationItem.Style.Z[WEB.U(82375)]
                : VRU.I(ApplicationItem.Style.TitleColor, 0.35f);

            // Falls back to selectionColor when the style has no value for this key.
            selectedIconColor = ApplicationItem.Style.Z(WEB.U(120475), selectionColor);

            allItems = new List<ApplicationItem>();
            pageItems = new List<ApplicationItem>();

            try
            {
                // Lists only visible children whose Widget differs from WEB.U(91097), sorted by
                // Order and then Caption. They start at depth 1, which matches GetDepth for direct
                // children. If an exception escapes, the items added before it stay in the lists.
                AddItems(ApplicationItem.Children
                    .Where(item => item.Widget != WEB.U(91097) && item.Visible)
                    .OrderBy(item => item.Order)
                    .ThenBy(item => item.Caption)
                    .ToList(), 1);
            }
            catch (System.Exception e)
            {
                ZWI z = ZWI.NU(WEB.U(94362), WEB.U(199377), new object[] { e.ToString() });
            }

            // The helper needs OnCreate before JVI can configure the menu. The 90 dip behind
            // offset set here is provisional and is replaced at the end of OnCreate once the menu
            // width is known.
            slidingHelper.OnCreate(this.savedState);
            JVI().NotDestroyed(delegate(SlidingMenu menu) { menu.SetFadeEnabled(false); menu.SetTouchModeAbove(SlidingMenu.TouchMode.Margin); menu.SetBehindOffset(90.Dip(null)); });
            LoadMenuShadow();

            // Inflates the menu layout into menuView. AddBackground, SetupMenuList and
            // SetupActionBar all look up views inside it, so this call must come first.
            OVI(2130903155);
            // Set before SetupMenuList so that the first bind of the rows already highlights the
            // start item.
            this.currentItem = firstItem;
            AddBackground();
            SetupMenuList();
            SetupActionBar();

            View homeButton = AMActionBar.NotDestroyed(delegate(AMActionBar actionBar) { return actionBar.AddHomeButton(delegate { WE.UI(); FVI(); }, DWButtonType.HomeButton); });

            // When this.Z() is true, creation stops here and the pager is never built.
            if (this.Z())
            {
                return;
            }

            // The adapter wraps pageItems, so pager positions and pageItems indices match.
            pagerAdapter = new TC(this, pageItems, null, null, null);

            pager = new StackedViewPager(this);
            pager.PageSelected += OnPageSelected;
            pager.Adapter = pagerAdapter;

            SetContentView(pager);

            // Passing showContent false skips the same-item shortcut and ShowCurrentSection. The
            // start item is marked current and the menu and action bar are restyled.
            bool loaded = LoadSection(this.currentItem, true, true, false);

            int screenWidth = -1;

            try
            {
                screenWidth = Resources.DisplayMetrics.WidthPixels;
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(WEB.U(199458), new object[] { exception.ToString() });
            }

            // The offset leaves exactly GetMenuWidth() pixels for the open menu. Example: a screen
            // 1080 px wide and a menu width of 600 give an offset of 480.
            if (screenWidth != -1)
            {
                JVI().NotDestroyed(menu => menu.SetBehindOffset(screenWidth - GetMenuWidth()));
            }
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Swipes load with showContent false, so the highlight and action bar follow the page
            // without SelectPage moving the pager again.
            bool loaded = LoadSection(pagerAdapter.II(e.Position), true, true, false);
        }

        /// <summary>
        /// Loads a shadow image only when the settings give a non-empty VU. XRU.NU fetches it with
        /// a persistent cache and hands the drawable to ApplyShadow.
        /// </summary>
        private void LoadMenuShadow()
        {
            try
            {
                if (this.menuSettings != null)
                {
                    if (!string.IsNullOrEmpty(this.menuSettings.VU))
                    {
                        RF request = JVI().NotDestroyed(menu => XRU.NU(menu, this.menuSettings.VU, ApplyShadow, null, CacheMode.Persistent, default(System.Drawing.Size)));
                    }
                }
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(WEB.U(199523), new object[] { exception.ToString() });
            }
        }

        /// <summary>
        /// Runs as the loader callback. The work is passed to WE.HU and is skipped when
        /// drawable.Z() is true. The shadow width comes from the drawable's intrinsic width through
        /// IphoneTrueSize.
        /// </summary>
        private void ApplyShadow(Drawable drawable)
        {
            WE.HU(() =>
            {
                if (drawable.Z())
                {
                    return;
                }

                JVI().SetShadowWidth(drawable.IntrinsicWidth.IphoneTrueSize());
                JVI().SetShadowDrawable(drawable);
            });
        }

        /// <summary>
        /// Only on a fresh start with no saved state: the menu opens without animation when there
        /// is no start page or the start page is current. After 4 seconds MVI runs if the activity
        /// still passes this.Z(), menuView exists and the activity is resumed. Because the method
        /// is async void, exceptions after the await are caught and logged here.
        /// </summary>
        protected override async void OnPostCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnPostCreate(savedInstanceState);
                slidingHelper.OnPostCreate(savedInstanceState);
                if (savedInstanceState == null)
                {
                    if (firstItem == null || firstItem.Equals(currentItem))
                    {
                        AVI(false);
                    }

                    await System.Threading.Tasks.Task.Delay(4000);
                    if (!this.Z() && !menuView.aay() && slidingHelper != null)
                    {
                        if (IsResumed)
                        {
                            MVI();
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(exception);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // WE.II receives ApplicationItem before SetPagingEnabled is detached from WE.X.
            WE.II(ApplicationItem);
            WE.X -= SetPagingEnabled;
        }

        private void SetPagingEnabled(bool enabled)
        {
            // The as-cast yields null when the content view is not a StackedViewPager, and
            // NotDestroyed is left to decide whether the setter runs.
            bool result = (ContentView as StackedViewPager).NotDestroyed(viewPager => viewPager.PagingEnabled = enabled);
        }

        /// <summary>
        /// Handlers are detached before their views are torn down, so no page or click event
        /// reaches a destroyed activity. Fields are then cleared to drop references, and
        /// base.OnDestroy runs last.
        /// </summary>
        protected override void OnDestroy()
        {
            if (!pager.aay())
            {
                pager.PageSelected -= OnPageSelected;
                pager.Destroy();
            }


            if (!menuList.aay())
            {
                menuList.ItemClick -= OnMenuItemClick;
                menuList.X();
                menuList = null;
            }


            if (!menuView.aay())
            {
                menuView.X();
                menuView = null;
            }

            savedState = null;
            allItems = null;
            currentItem = null;
            firstItem = null;
            menuSettings = null;
            base.OnDestroy();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            try
            {
                base.OnSaveInstanceState(outState);
                // The helper's state goes into the same bundle. A non-null bundle in OnPostCreate
                // skips the automatic menu opening.
                slidingHelper.OnSaveInstanceState(outState);
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(exception);
            }
        }

        /// <summary>
        /// Returns the widest row: caption width measured with the menu's text size and boldness,
        /// plus one indent per level below the first, plus padding. Any item with a Hint counts as
        /// maxWidth. The result is clamped to between minWidth and 85% of the screen. The 75% start
        /// value applies only when there are no items.
        /// </summary>
        private int GetMenuWidth()
        {
            int screenWidth = Resources.DisplayMetrics.WidthPixels;
            int padding = JQU.V(50);
            int minWidth = JQU.V(100);
            int maxWidth = (int) (0.85 * screenWidth);
            float indent = JQU.V(18);
            float width = 0.75f * screenWidth;
            if (allItems != null)
            {
                if (allItems.Count > 0)
                {
                    Paint paint = new Paint();
                    paint.LinearText = true;
                    if (menuSettings != null)
                    {
                        paint.TextSize = JQU.V((float) menuSettings.TU, ComplexUnitType.Dip);
                    }
                    if (menuSettings != null && menuSettings.X)
                    {
                        paint.FakeBoldText = true;
                    }

                    width = allItems.Max(item =>
                    {
                        if (string.IsNullOrEmpty(item.Hint))
                        {
                            // Example: if JQU.V(18) gives 54 and JQU.V(50) gives 150, a 300 px
                            // caption at depth 2 gives 300 + 54, plus 150 padding, so 504.
                            return paint.MeasureText(item.Caption) + (GetDepth(item) - 1) * indent;
                        }
                        else
                        {
                            return maxWidth;
                        }
                    }) + padding;
                }
            }

            if (width < minWidth)
            {
                return minWidth;
            }

            if (width > maxWidth)
            {
                return maxWidth;
            }

            return (int) width;
        }

        private void SetupMenuList()
        {
            menuList = menuView.FindViewById<ListView>(2131427489);
            menuList.ItemClick += OnMenuItemClick;
            menuList.VerticalScrollBarEnabled = false;

            SetupDivider();

            // Binds over allItems, so group headers are rows too. TQI creates each row view and
            // YQI fills it.
            menuList.Adapter = new HQU<ApplicationItem>(this, 2130903154, allItems, YQI, TQI);
        }

        /// <summary>
        /// Divider height starts at 0, so no divider shows while an image loads or when none is
        /// set. A divider is used only when the style has a border color with alpha &gt; 0. The
        /// image named by WEB.U(123126) is loaded when HBU.I rejects it as empty; otherwise a
        /// bundled drawable is used. Both paths tint through ApplyDivider.
        /// </summary>
        private void SetupDivider()
        {
            if (menuList.aay())
            {
                return;
            }

            try
            {
                menuList.DividerHeight = 0;

                Color borderColor = ApplicationItem.Style.Y(WEB.U(123163), true) ? ApplicationItem.Style.Z[WEB.U(123163)] : default(Color);
                if (borderColor != default(Color))
                {
                    if (Color.GetAlphaComponent((int) borderColor) > 0)
                    {
                        string dividerImage = ApplicationItem.Style.Z[WEB.U(123126)];
                        if (!HBU.I(dividerImage))
                        {
                            RF request = XRU.NU(menuList, dividerImage, (drawable => this.ApplyDivider(drawable, borderColor)), null, CacheMode.Persistent, default(System.Drawing.Size));
                        }
                        else
                        {
                            ApplyDivider(RLU.G(2130837645), borderColor);
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(WEB.U(199749), new object[] { exception.ToString() });
            }
        }

        /// <summary>
        /// It may run later from the loader callback, so it rechecks menuList. When drawable.Z() is
        /// true, no divider is shown. A non-default tint is applied only when LBU.U accepts the
        /// drawable, and the divider is 1 px high.
        /// </summary>
        private void ApplyDivider(Drawable drawable, Color tint = default(Color))
        {
            if (menuList.aay())
            {
                return;
            }

            if (drawable.Z())
            {
                menuList.DividerHeight = 0;
                return;
            }

            if (tint != default(Color))
            {
                if (LBU.U(drawable))
                {
                    var tinted = drawable.Z(tint, false);
                }
            }

            menuList.Divider = drawable;
            menuList.DividerHeight = 1;
        }

        /// <summary>
        /// Relies on allItems being depth-first: an item is a group header when the next entry is
        /// deeper. Example: with [G at depth 1, a at depth 2], G is not a leaf, and a, being last,
        /// is a leaf. A group left unexpanded at maxDepth is followed by a shallower entry, so it
        /// counts as a leaf.
        /// </summary>
        private bool IsLeafItem(ApplicationItem item)
        {
            int nextIndex = allItems.IndexOf(item) + 1;
            ApplicationItem next = nextIndex < allItems.Count ? allItems[nextIndex] : null;
            if (next != null)
            {
                return GetDepth(item) >= GetDepth(next);
            }

            return true;
        }

        private ApplicationItem FindItem(View view)
        {
            // Rows carry the item id in their holder, set in YQI; FindItem compares the items' ids to that
            // Guid.
            Guid id = (Guid) ((WUU) view.Tag).Tag;
            return allItems.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Clicks on group headers are ignored. Clicking the current item runs MVI through WE.HU.
        /// Any other item is loaded with showContent true, which also selects its page.
        /// </summary>
        private void OnMenuItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ApplicationItem item = FindItem(e.View);
            if (!IsLeafItem(item))
            {
                return;
            }

            if (item == currentItem)
            {
                WE.HU(delegate { MVI(); });
            }
            else
            {
                bool loaded = LoadSection(item, true, true, true);
            }
        }

        /// <summary>
        /// Without animation the page is always reselected. With animation it is skipped when
        /// currentItem is already the requestedItem, for example after OZI. MVI then runs through
        /// WE.XU with 200.
        /// </summary>
        private async void ShowCurrentSection(bool animate)
        {
            if ((currentItem != null && currentItem != requestedItem) || !animate)
            {
                SelectPage(currentItem, animate);
            }

            WE.XU(delegate { MVI(); }, 200);
        }

        public void OZI(ApplicationItem item)
        {
            SelectPage(item, true);
        }

        /// <summary>
        /// requestedItem is recorded even when the item has no page. The pager jumps without smooth
        /// scrolling whatever animate is, and items outside pageItems leave it unchanged.
        /// </summary>
        private void SelectPage(ApplicationItem item, bool animate)
        {
            try
            {
                requestedItem = item;
                int index = allItems == null ? -1 : pageItems.IndexOf(item);
                if (index != -1)
                {
                    pager.SetCurrentItem(index, false);
                }
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(WEB.U(199838), new object[] { exception.ToString() });
            }
        }

        /// <summary>
        /// Returns true when the item is shown. With showContent, asking for the current item
        /// returns true at once unless LBU.I(item) holds. The item must be in pageItems and both
        /// the content view and menuList must still exist. The pager adapter is refreshed only when
        /// LBU.I(item) holds. Items that are not pages are logged with both captions and give
        /// false.
        /// </summary>
        private bool LoadSection(ApplicationItem item, bool fromUser, bool animate, bool showContent = true)
        {
            if (showContent)
            {
                if (currentItem == item)
                {
                    if (!LBU.I(item))
                    {
                        return true;
                    }
                }
            }

            try
            {
                if (pageItems != null)
                {
                    if (pageItems.Contains(item))
                    {
                        if (ContentView.aay() || menuList.aay())
                        {
                            ZWI z = ZWI.C(WEB.U(199923), new object[0]);
                            return false;
                        }

                        if (LBU.I(item))
                        {
                            pagerAdapter.NotifyDataSetChanged();
                        }
                        currentItem = item;
                        ((menuList.Adapter as BaseAdapter)).NotDisposed(adapter => adapter.NotifyDataSetChanged());

                        AMActionBar.NotDestroyed(actionBar => { actionBar.Style(item, true); });

                        if (showContent)
                        {
                            ShowCurrentSection(animate);
                        }

                        return true;
                    }
                }

                ZWI n = ZWI.C(WEB.U(200034), new object[] { item.Caption, ApplicationItem.Caption });
                return false;
            }
            catch (System.Exception e)
            {
                ZWI z = ZWI.H(WEB.U(200178), new object[] { e.ToString() });
                return false;
            }
        }

        private int GetDepth(ApplicationItem item)
        {
            // Counts parent links up to ApplicationItem: a direct child is 1 and a grandchild is
            // 2. A chain that never reaches ApplicationItem is counted until a null parent.
            return item == null || item == ApplicationItem ? 0 : GetDepth(item.Parent) + 1;
        }

        /// <summary>
        /// Binds one row. When icons are on top, no row gets the solid selection background or the
        /// selection text and icon colors. Other rows use a TQU drawable with even or odd colors,
        /// with position 0 counted as even, and selectionColor in the second color list. The item
        /// Id stored in the holder is what FindItem reads back.
        /// </summary>
        public void YQI(int position, View view, ApplicationItem item)
        {
            bool iconsOnTop = menuSettings != null && menuSettings.J == DWAlignment.Top;

            if (item == currentItem && !iconsOnTop)
            {
                view.SetBackgroundColor(selectionColor);
            }
            else
            {
                Color rowColor = position % 2 == 0 ? evenRowColor : oddRowColor;
                int[] colors = {(int) rowColor};
                view.SetBackgroundDrawable(new TQU(colors, new int[] {(int) selectionColor}, null));
            }

            WUU holder = view.Tag as WUU;
            if (holder != null)
            {
                int depth = GetDepth(item);
                holder.Tag = item.Id;
                holder.Title.SetText(item.Caption, TextView.BufferType.Normal);
                int indent = JV.H((depth - 1) * 18f);

                // The current row takes selectionColor, nested rows take bodyColor and top-level
                // rows take titleColor.
                holder.Title.SetTextColor((item == currentItem && !iconsOnTop) ? selectionColor : (depth > 1) ? bodyColor : titleColor);

                // The icon is hidden when the item has no Image or the settings' J is Hide; the
                // title then carries the depth indent.
                if (string.IsNullOrEmpty(item.Image) || menuSettings != null && menuSettings.J == DWAlignment.Hide)
                {
                    holder.Image.MZI();
                    holder.Image.Visibility = ViewStates.Gone;
                    TextView title = holder.Title.Z(indent, 0, 0, 0);
                }
                else
                {
                    holder.Image.TZI = (item == currentItem && !iconsOnTop) ? selectedIconColor : iconColor;
                    holder.Image.ImageUrl = item.Image;
                    holder.Image.Visibility = ViewStates.Visible;
                    DWImageView image = holder.Image.Z(indent, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Creates a row view. Its height is at least the settings' C, and the holder is stored in
        /// view.Tag for YQI and FindItem. With Top alignment the row stacks a 52 dip icon above a
        /// centered title.
        /// </summary>
        public void TQI(ref View view)
        {
            int height = JV.H(44f);

            if (menuSettings != null)
            {
                height = System.Math.Max(height, menuSettings.C);
            }

            view.LayoutParameters.Height = height;

            var holder = new WUU()
            {
                Title = view.FindViewById<TextView>(2131427560),
                Image = view.FindViewById<DWImageView>(2131427559)
            };

            view.Tag = holder;

            if (menuSettings != null)
            {
                holder.Title.TextSize = (float) menuSettings.TU;
                if (menuSettings.X)
                {
                    holder.Title.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
                }

                holder.Title.Z(ApplicationItem.Style, "");

                LinearLayout row = view.FindViewById<LinearLayout>(2131427558);
                if (row != null)
                {
                    if (menuSettings.J == DWAlignment.Top)
                    {
                        row.Orientation = Orientation.Vertical;
                        row.SetGravity(GravityFlags.CenterHorizontal);
                        holder.Image.LayoutParameters.Width = 52.Dip(null);
                        holder.Image.LayoutParameters.Height = 52.Dip(null);

                        int padding = (int) JQU.V(10f, ComplexUnitType.Dip);
                        holder.Image.SetPadding(padding, padding, padding, 0);
                        holder.Title.Gravity = GravityFlags.CenterHorizontal;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a VJ background at the index of the action bar host, which places it before that
        /// host in the root's children. An index of -1 falls back to 0.
        /// </summary>
        private void AddBackgroundView(View root)
        {
            if (root.aay())
            {
                return;
            }

            View actionBarHost = root.FindViewById<View>(2131427706);

            if (actionBarHost.aay())
            {
                return;
            }

            try
            {
                VJ background = new VJ(this);
                background.EU = ApplicationItem.Style;

                int index = (root as ViewGroup).IndexOfChild(actionBarHost);
                if (index == -1)
                {
                    index = 0;
                }

                background.MinWidht = 320.Ios();

                (root as ViewGroup).AddView(background, index,
                    (new RelativeLayout.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.MatchParent)));

                background.GU(null);
            }
            catch (System.Exception exception)
            {
                ZWI z = ZWI.H(WEB.U(200297), new object[] { exception.ToString() });
            }
        }

        private void AddBackground()
        {
            AddBackgroundView(menuView);
        }

        private void SetupActionBar()
        {
            AMActionBar actionBar = new AMActionBar(this, ApplicationItem.Style);
            actionBar.Style(ApplicationItem, true);
            actionBar.RemoveInfoButton();
            actionBar.StatusBarEnabled = false;
            actionBar.RemoveBackButton();
            AMActionBar sized = actionBar.J(200.Ios());

            // The action bar is styled from ApplicationItem and added to the host container inside
            // menuView.
            AMActionBar added = actionBar.AddTo(menuView.FindViewById<LinearLayout>(2131427706), int.MaxValue);
        }

        public override void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public override void SetContentView(View view)
        {
            SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.FillParent,
                ViewGroup.LayoutParams.FillParent));
        }

        /// <summary>
        /// Both other overloads end here, so every content view, including the pager, is registered
        /// as the helper's above view.
        /// </summary>
        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            base.SetContentView(view, @params);
            slidingHelper.RegisterAboveContentView(view, @params);
        }

        public void OVI(int layoutResId)
        {
            OVI(LayoutInflater.Inflate(layoutResId, null));
        }

        /// <summary>
        /// The menu counterpart of SetContentView. It records menuView first and then passes the
        /// view on with fill-parent parameters.
        /// </summary>
        public void OVI(View view)
        {
            this.menuView = view;
            OVI(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.FillParent,
                ViewGroup.LayoutParams.FillParent));
        }

        /// <summary>
        /// Obtains the menu through HBU.N from the helper; callers wrap it in NotDestroyed or
        /// NotDisposed.
        /// </summary>
        public SlidingMenu JVI()
        {
            return HBU.N(slidingHelper, helper => helper.GetSlidingMenu());
        }

        public void AVI()
        {
            AVI(true);
        }

        public void AVI(bool animate = true)
        {
            JVI().NotDestroyed(delegate(SlidingMenu menu) { menu.ShowMenu(animate); });
        }

        public void WVI()
        {
            slidingHelper.ShowSecondaryMenu();
        }

        public void SVI(bool enabled)
        {
            slidingHelper.SetSlidingActionBarEnabled(enabled);
        }

        public override void OnBackPressed()
        {
            // When WE.wb() is true, the back press is consumed here.
            if (WE.wb())
            {
                return;
            }

            // While the menu is showing, back goes to WE.XU; otherwise the first back press opens
            // the menu.
            if (JVI().NotDisposed(menu => menu.IsMenuShowing()))
            {
                WE.XU(ApplicationItem, this, true);
            }
            else
            {
                AVI();
            }
        }

        internal static void PreInitializeWidget(ApplicationItem item)
        {
            // When ZRI.amu of the value under WEB.U(145532) equals 23 and EDI.U rejects the item,
            // the item's ControllerType is set to UMU.
            if (ZRI.amu(item[WEB.U(145532)]) == 23)
            {
                if (!EDI.U(item))
                {
                    item.ControllerType = typeof(UMU);
                }
            }
        }

        public bool BBI(ApplicationItem item, bool fromUser)
        {
            // Always accepts the item.
            return true;
        }

        public bool RBI(ApplicationItem item, bool fromUser)
        {
            // Loads without animation; showContent keeps its default of true, so the page is
            // selected.
            return LoadSection(item, fromUser, false);
        }
    }
}
