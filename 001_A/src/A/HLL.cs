/*
 * Builds a sliding side-menu activity from the children of ApplicationItem and pairs it with a
 * pager of pages. OnCreate flattens the children depth-first into _allItems, which fills the menu
 * ListView, and _shownItems, which holds only the items that are not expanded and is the pager's
 * data. The steps in OnCreate run in a fixed order: style script, menu config, colors, item lists,
 * helper, root menu, layout, list, action bar, then pager and first selection. A selection can
 * start from a list click or a page swipe, and both end in SelectItem, which updates selectedItem,
 * redraws the list and the action bar, and moves the pager only for menu-driven selections.
 * Lifecycle overrides forward to SlidingActivityHelper, and OnDestroy unhooks handlers and
 * releases views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

using Pelvedor.Core.Navigation;

using Pelvedor;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Scripting;

using Android.Content;
using Android.Support.V4.View;
using Pelvedor.Components.Views;

namespace A
{
    [CN ("Menu", 23, "Tree")]
    [CN ("Menu", 15, "Zij Navigatie")]
    [Activity(ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation|Android.Content.PM.ConfigChanges.KeyboardHidden|Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode=SoftInput.AdjustResize|SoftInput.StateHidden)]
    sealed partial class HLL :
    BCN, EYL, RU, TCN{
        /// <summary>
        /// Created in the parameterless constructor; OnCreate, OnPostCreate, OnSaveInstanceState
        /// and every SetContentView go through it, and GetSlidingMenu reads the menu from it.
        /// </summary>
        private SlidingActivityHelper helper;

        /// <summary>
        /// Holds savedInstanceState only so helper.OnCreate can receive it later in OnCreate;
        /// cleared in OnDestroy.
        /// </summary>
        private Bundle bundle;

        /// <summary>
        /// Inflated root menu view stored by SetRootMenu; SetUpSecondaryMenu, InitMenu and
        /// LoadActionBar look up children inside it, so SetRootMenu must run before them.
        /// </summary>
        private View secondaryMenu;
        private ListView listView;

        /// <summary>
        /// These colors are read from the ApplicationItem style in OnCreate and used by
        /// LoadSecondaryMenu when it paints each row.
        /// </summary>
        private Color iconColor;
        private Color iconSelectedColor;

        private Color titleColor;
        private Color subTitleColor;
        private Color titleSelectedColor;
        private Color bodyColor;
        private Color bodySelectedColor;

        /// <summary>
        /// Rows alternate by list position: even positions, starting at 0, get itemOddColor and odd
        /// positions get itemEvenColor.
        /// </summary>
        private Color itemOddColor;
        private Color itemEvenColor;

        /// <summary>
        /// Depth limit for expanding items in UploadChildrenOrigin. With the default of 1 nothing
        /// is expanded, because the first call passes nivel 1 and 1 &lt; 1 is false. OnCreate
        /// replaces it with menuConfig.MenuDepth when a config parses.
        /// </summary>
        private int MaximumMenuLevel = 1;
        private StackedViewPager paginador;
        private YRN pagerAdapter;

        /// <summary>
        /// Every visited item in depth-first order, with each parent before its children; these are
        /// the menu rows, and EsUnNivelMenor depends on this order.
        /// </summary>
        private List<GPL> _allItems;
        /// <summary>
        /// Only the items that became pages; an item's index here is its pager position, which
        /// MoveToPage relies on.
        /// </summary>
        private List<GPL> _shownItems;
        private GPL selectedItem;
        /// <summary>
        /// Last item MoveToPage was asked for; LateShowSecondaryMenu compares it with selectedItem
        /// so it can skip moving to the same page twice.
        /// </summary>
        private GPL lastSelectedItem;
        /// <summary>
        /// First item added to _shownItems, so pager position 0; OnCreate uses it as the initial
        /// selection.
        /// </summary>
        private GPL firstItem;
        private MenuLayoutData menuConfig;
        private ScriptEngine scriptProcessor;

        /// <summary>
        /// Runtime constructor used when wrapping an existing Java instance.
        /// </summary>
        public HLL (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer){}

        /// <summary>
        /// Constructor por defecto de la clase
        /// </summary>
        public HLL ()
        {
            helper = new SlidingActivityHelper(this);
        }

        /// <summary>
        /// Propiedad para obtener la profundidad m√°xima de la pading
        /// </summary>
        public int MenuLevelLimit { 
            get{ return MaximumMenuLevel; }
        }

        /// <summary>
        /// Obtiene el tem seleccionado en el menu
        /// </summary>
        public GPL SelectedItem {
            get {
                return selectedItem;
            }
        }

        /// <summary>
        /// Walks the items depth-first. Example with MaximumMenuLevel 2: a top-level item whose
        /// Widget matches the constant, at nivel 1, is added to _allItems and then its children are
        /// visited at nivel 2; those children all become pages even if they match, because 2 &lt; 2
        /// is false. A group therefore appears as a menu row but never as a page.
        /// </summary>
        void UploadChildrenOrigin(List<GPL> items, int nivel)
        {
            if (items == null || items.Count == 0)
                return;
            
            foreach(var item in items)
            {
                if (item != null)
                {
                    try
                    {
                        // Added before the branch so both group rows and page rows appear in the
                        // list, each parent ahead of its children.
                        _allItems.Add (item);

                        // Only an item whose Widget equals this constant string is expanded, and
                        // only below the depth limit; every other item becomes a page.
                        if (string.Equals (item.Widget, OJK.N (66761)) && nivel < MaximumMenuLevel)
                        {
                            UploadChildrenOrigin(item.Children, nivel + 1);
                        }
                        else
                        {
                            // Runs only for items that become pages.
                            item.OT.C = base.YIN;
                            _shownItems.Add (item);
                            if (firstItem == null)
                                firstItem = item;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catching per item lets the remaining siblings load. An item that fails
                        // after the Add above stays in _allItems but is missing from _shownItems.
                        YK.G (OJK.N (66770), new object[]{ ex.ToString () });
                    }
                }
            }
        }

        /// <summary>
        /// Pre carga los estilos
        /// </summary>
        protected void PreLoadStyles()
        {
            // Without a script there is nothing to run, and scriptProcessor stays null.
            if (ApplicationItem == null || string.IsNullOrEmpty (ApplicationItem.Script))
                return;

            try
            {
                // A fresh engine is created on each call. The screen proxy is registered after
                // parsing and before the event runs, so the event can reach it.
                scriptProcessor = new ScriptEngine (null);
                scriptProcessor.ParseScript (ApplicationItem.Script);
                scriptProcessor.AddVariable (OJK.N (43939), ScreenProxy());
                scriptProcessor.ExecuteEvent (OJK.N (43939), OJK.N (45671), null, 0);
            }
            catch (Exception ex)
            {
                // Script failures are only logged, and OnCreate goes on with the default styles.
                YK.H (OJK.N (66849), new object[]{ ex.ToString () });
            }
        }

        /// <summary>
        /// Returns a new proxy on every call.
        /// </summary>
        internal ScreenProxy ScreenProxy()
        {
            return new ScreenProxy (this);
        }

        protected override void OnCreate (Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            bundle = savedInstanceState;

            // Without an ApplicationItem the rest of OnCreate is skipped, including
            // helper.OnCreate, so no item lists, menu or pager are built.
            if (ApplicationItem == null)
                return;

            PreLoadStyles ();

            // Cargar la configuraci√≥n del men√∫
            menuConfig = new MenuLayoutData ();
            // When parsing fails, menuConfig is set to null. Every later use checks for null and
            // falls back to defaults such as depth 1 and a 44-unit row height.
            if (!menuConfig.ParsMenuWeergave (ApplicationItem, true)) {
                menuConfig = null;
            }

            if (menuConfig != null)
                MaximumMenuLevel = menuConfig.MenuDepth;

            var screen = ApplicationItem;
            // Inicializa los estilos
            iconColor = screen.OT.IconColor;
            titleColor = screen.OT.TitleColor;
            subTitleColor = screen.OT.SubTitleColor;
            iconSelectedColor = screen.OT.IconColor;
            bodyColor = screen.OT.BodyColor;
            itemOddColor = screen.OT.C[OJK.N (38271)];
            itemEvenColor = screen.OT.C [OJK.N (33942)];
            // Uses the explicit style value when R reports it present; otherwise the value comes
            // from A.UG.Q applied to TitleColor with 0.35.
            titleSelectedColor = screen.OT.R(OJK.N (14771), true) ? screen.OT.C [OJK.N (14771)] : A.UG.Q (screen.OT.TitleColor, 0.35f);
            bodySelectedColor = screen.OT.C (OJK.N (65377), titleSelectedColor);
            _allItems = new List<GPL> ();
            _shownItems = new List<GPL> ();

            try{
                // Drops items whose Widget equals one constant and items that are not Visible,
                // then sorts by Order and then by Caption before flattening from level 1. If this
                // throws, the lists stay partly filled or empty.
                UploadChildrenOrigin(ApplicationItem.Children.Where(item => item.Widget != OJK.N (110328)).Where( item => item.Visible ).OrderBy(item => item.Order).ThenBy(item => item.Caption).ToList(), 1);
            }catch(Exception ex){
                YK.H (OJK.N (14141), OJK.N (66922), new object[]{ ex.ToString () });
            }
            // Must run before the GetSlidingMenu calls below, because the sliding menu is obtained
            // through the helper.
            helper.OnCreate(bundle);

            // The 90 dip behind offset holds only until the pager exists; it is then replaced with
            // an offset computed from the menu width.
            GetSlidingMenu ().NotDestroyed (menu => {
                menu.SetFadeEnabled (false);
                menu.SetTouchModeAbove (SlidingMenu.TouchMode.Margin);
                menu.SetBehindOffset (90.Dip ());
            });

            InitActionBar ();

            // La vista principal del men√∫
            SetRootMenu (2130903162);

            // Instanciar la P√°gina inicial por defecto
            selectedItem = firstItem;

            // Crear el Layout de la aplicaci√≥n
            CreateApplicationLayout();

            InitMenu ();

            LoadActionBar ();

            // The home button hides the keyboard before calling EKN.
            var view = AMActionBar.NotDestroyed (bar => bar.AddHomeButton (()=>
                {
                    UIManager.HideKeyboard();

                    EKN();
                }, DWButtonType.HomeButton));

            // When AndroidExtensions.T reports true for this activity, the pager is never created.
            if (AndroidExtensions.T (this))
                return;

            // The adapter is built on _shownItems, so pager positions match _shownItems indices.
            // PageSelected is hooked before the adapter is set, and SetContentView registers the
            // pager with the helper as the content above the menu.
            pagerAdapter = new YRN (this, _shownItems, null, null, null);
            paginador = new StackedViewPager (this);
            paginador.PageSelected += paginador_PageSelected;
            paginador.Adapter = pagerAdapter;
            this.SetContentView (paginador);
            // byMenu is false here, so the pager is not moved; it already starts at position 0,
            // which holds firstItem.
            SelectItem (selectedItem, true, true, false);

            // Holds the display width in pixels, with -1 marking a failed read. The behind offset
            // becomes that width minus the menu width, so the open menu is exactly
            // LeftMenuStackWidth wide: a width of 1080 and a menu of 600 give an offset of 480.
            int densityDpi = -1;
            try
            {
                densityDpi = this.Resources.DisplayMetrics.WidthPixels;
            }
            catch (Exception ex)
            {
                YK.G (OJK.N (67003), new object[]{ ex.ToString () });
            }

            if (densityDpi != -1) {
                GetSlidingMenu ().NotDestroyed(sm => {
                    sm.SetBehindOffset(densityDpi - this.LeftMenuStackWidth());
                });
            }
        }

        void paginador_PageSelected (object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Maps the page position to its item through BL. byMenu is false so SelectItem does
            // not move the pager again; the result is ignored.
            bool resul = SelectItem (pagerAdapter.BL (e.Position), true, true, false);
        }

        private void InitActionBar()
        {
            try
            {
                // A border image is requested only when a separator URL is configured.
                // LoadActionBarBorder is called with the sliding menu, and the returned RS is not
                // kept.
                if (menuConfig != null)
                {
                    if (!string.IsNullOrEmpty(menuConfig.FacebookVerticalMenuSeperator))
                    {
                        RS background = GetSlidingMenu ().NotDestroyed<SlidingMenu, RS> (LoadActionBarBorder);
                    }
                }
            }
            catch (Exception ex)
            {
                YK.G (OJK.N (67068), new object[]{ ex.ToString () });
            }
        }

        private void OnChildBackgroundDrawable(Drawable drawable)
        {
            // The shadow is applied inside BX.IL, with its width taken from the drawable's
            // intrinsic width converted by IphoneTrueSize.
            BX.IL (() => {
                if (!AndroidExtensions.T (drawable))
                {
                    GetSlidingMenu ().SetShadowWidth(drawable.IntrinsicWidth.IphoneTrueSize());
                    GetSlidingMenu ().SetShadowDrawable(drawable);
                }
            });
        }

        /// <summary>
        /// async void, so any exception must be caught here; nothing can await this method.
        /// </summary>
        protected override async void OnPostCreate (Bundle savedInstanceState)
        {
            try {

                base.OnPostCreate (savedInstanceState);

                helper.OnPostCreate(savedInstanceState);

                // After a restore, the menu is neither reopened nor revisited.
                if (savedInstanceState != null)
                    return;

                // Si no hay documento inicial o es el mismo que el seleccionado
                // Entonces abro el menu.
                if (firstItem == null || firstItem.Equals (selectedItem)) {
                    ToggleMenu (false);
                }

                // After four seconds the activity may have finished or paused, so the checks below
                // are made again before UKN is called.
                await Task.Delay (4000);

                if (AndroidExtensions.T (this)) {
                    return;
                }
				if (!AndroidExtensions.aje (secondaryMenu) && helper != null)
				{
					if (this.IsResumed)
						UKN ();
				}
            } catch (Exception ex) {
                YK.G (ex);
            }
        }

        protected override void OnPause ()
        {
            base.OnPause ();
            // Removing a handler that is not subscribed has no effect on a C# event.
            UIManager.DeactivateWidget(this.ApplicationItem);
            BX.H -= BX_BorderVisibilityChanged;
        }

        void BX_BorderVisibilityChanged(bool obj)
        {
			// Turns swiping between pages on or off according to the flag, acting on the content
			// view as a StackedViewPager.
			bool desplazamiento = (ContentView as StackedViewPager).NotDestroyed<StackedViewPager, bool> (pager => pager.PagingEnabled = obj);
        }


        protected override void OnDestroy ()
        {
            // Handlers are unhooked before the views are released, so no event runs against views
            // this method has torn down.
            if (!AndroidExtensions.aje (paginador)) {
                this.paginador.PageSelected -= paginador_PageSelected;
                ((ViewPager)paginador).Destroy ();
            }

            if (!AndroidExtensions.aje (listView)) {
                listView.ItemClick -= lista_ItemClick;
                AndroidExtensions.C (listView);
                listView = null;
            }

            if (!AndroidExtensions.aje (secondaryMenu)) {
                AndroidExtensions.C (secondaryMenu);
                secondaryMenu = null;
            }

            bundle = null;

            _allItems = null;
            selectedItem = null;
            firstItem = null;
            menuConfig = null;

            base.OnDestroy ();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            try
            {
                base.OnSaveInstanceState(outState);
                // Lets the helper save its own state next to the activity state; a failure is only
                // logged.
                helper.OnSaveInstanceState(outState);
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
        }

        /// <summary>
        /// Menu width: the widest caption measured at the menu text size, plus 18 per level below
        /// the top, plus 50 of padding, clamped between 100 and 85% of the display width (the 18,
        /// 50 and 100 are IU.T results). Example: a caption measuring 300 at level 2 gives 300 + 18
        /// + 50 = 368. With no items the width is 75% of the display, clamped the same way.
        /// </summary>
        private int LeftMenuStackWidth()
        {
            var displayWidth = this.Resources.DisplayMetrics.WidthPixels;
            var padding 		= IU.T (50);
            var usedStackWidth 	= IU.T (100);
            var availableWidth 	= (int)(0.85 * displayWidth);
            float leftPadding 	= IU.T (18);
            var space 			= 0.75f * displayWidth;

            if (_allItems != null && _allItems.Count > 0)
            {
                var paint = new Paint
                {
                    LinearText = true
                };
                if (menuConfig != null)
                {
                    // Uses the same text size and weight as the rows, so the measured width
                    // matches what is drawn.
                    paint.TextSize = IU.T ((float)menuConfig.TextSizeForAndroid, ComplexUnitType.Dip);
                    if (menuConfig.boldFont)
                        paint.FakeBoldText = true;
                }

                // Any item with a Hint counts as availableWidth, which pushes the result to the
                // maximum. Max cannot see an empty list because of the Count check above.
                space = _allItems.Max(item => string.IsNullOrEmpty(item.Hint) ? (paint.MeasureText(item.Caption) + (Nivel(item)-1) * leftPadding) : availableWidth) + padding;
            }

            if (space < usedStackWidth)
                return usedStackWidth;

            if (space > availableWidth)
                return availableWidth;

            return (int)space;
        }


        /// <summary>
        /// Esta funci√≥n se encarga de pasar los elementos a la lista de secundaria
        /// </summary>
        void InitMenu()
        {
            // Needs secondaryMenu from SetRootMenu and the filled _allItems. Every item, groups
            // included, becomes a row.
            this.listView = this.secondaryMenu.FindViewById<ListView> (2131493043);
            this.listView.ItemClick += lista_ItemClick;

            // Oculto el Scroll
            this.listView.VerticalScrollBarEnabled = false;

            // Aplica los estilos de color 
            InitListViewStyle();

            // PreLoadViewItem stores the PO holder in the row's Tag, and LoadSecondaryMenu reads
            // it back from there.
            this.listView.Adapter = new GU<GPL>(
                this,
                2130903161,
                this._allItems,
                this.PreLoadViewItem,
                this.LoadSecondaryMenu
            );

        }


        /// <summary>
        ///  Esta funci√≥n se encar de darle estilo de color a la Lista de seciaria
        /// </summary>
        private void InitListViewStyle()
        {
            if (AndroidExtensions.aje (this.listView))
                return;
            try
            {
                // The divider starts hidden and appears only when a separator color with alpha
                // above zero is configured.
                this.listView.DividerHeight = 0;

                // default(Color) acts as "not set", so a separator configured as fully transparent
                // black counts as absent.
                Color separatorColor = ApplicationItem.OT.R(OJK.N (38432), true) ? ApplicationItem.OT.C[OJK.N (38432)] : default(Android.Graphics.Color);

                if (separatorColor != default(Android.Graphics.Color))
                {
                    if (Android.Graphics.Color.GetAlphaComponent (separatorColor) > 0) {
                        string backgroundUrl = ApplicationItem.OT.C [OJK.N (38395)];

                        // En caso de que la Uri tenga un valor nulo, se aplican colores.
                        if (!A.WG.T (backgroundUrl)) {
                            // The divider is applied in the callback once the image arrives, not
                            // at this point.
                            RS background = XE.G (this.listView, backgroundUrl, drawable => {
                                SetDivider (drawable, separatorColor);
                            }, (Action<string>)null, CacheMode.Persistent, default(System.Drawing.Size));
                        } else {
                            SetDivider (DE.X (2130837642), separatorColor);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                YK.G(OJK.N (67294), new object[] {ex.ToString()});
            }
        }


        /// <summary>
        /// A missing divider leaves the height at 0; otherwise the divider is one pixel high. The
        /// color is passed to AndroidExtensions.T only when a color is given and VZ.N accepts the
        /// drawable.
        /// </summary>
        void SetDivider(Drawable divider, Android.Graphics.Color color = default(Android.Graphics.Color))
        {
            if (AndroidExtensions.aje (this.listView))
                return;

			if (!AndroidExtensions.T (divider)) {
				if (color != default(Android.Graphics.Color)) {
					if (VZ.N (divider)) {
						var dividerTemp = AndroidExtensions.T (divider, color, false);
					}
				}
				this.listView.Divider = divider;
				this.listView.DividerHeight = 1;

			} else {
				this.listView.DividerHeight = 0;
			}
        }

        /* Esta funci√≥n nos devuelve true cuando el siguiente √≠tem no tiene un nivel mayor */
        bool EsUnNivelMenor(GPL item)
        {
            // Uses the depth-first order of _allItems: the item counts as lower only when the next
            // row is not deeper. A group at level 1 followed by its level-2 child gives 1 >= 2,
            // false, so the click is ignored. A null item gives IndexOf -1, compares with row 0,
            // and returns false.
            int indexPos = this._allItems.IndexOf (item) + 1;
            GPL nextItem = indexPos < this._allItems.Count ? this._allItems [indexPos] : null;
            if (nextItem != null) {
                return Nivel (item) >= Nivel (nextItem);
			} else {
				return true;
			}

        }

        GPL obteneritemSelecionado(global::Android.Views.View v){
            // The PO in the row's Tag carries the item Id set by LoadSecondaryMenu, so the lookup
            // is by Id rather than by caption.
            var id = (Guid)((PO)v.Tag).Tag;
            // Verificar con id en lugar de caption
           	return _allItems.FirstOrDefault( (item) => item.Id == id);
        }

        private void lista_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = obteneritemSelecionado (e.View);

            if (!EsUnNivelMenor (item))
                return;

           	// Clicking the row that is already selected does not select it again; it only runs UKN
           	// inside BX.IL.
           	if (item == selectedItem) {
				BX.IL(() =>{
                    this.UKN();
				});
				return;
			}
            // byMenu is true, so SelectItem goes on to LateShowSecondaryMenu, which moves the
            // pager.
            bool res = SelectItem(item, true, true, true);
		}

        async void LateShowSecondaryMenu(bool show)
        {
            // Moves the pager when the selection differs from the last page moved to, and always
            // when show is false. UKN then runs after 200 ms either way.
            if ((selectedItem != null && selectedItem != lastSelectedItem) || !show)
            {
                MoveToPage (this.selectedItem, show);
            }

            UIManager.PostDelayed(()=> {
                UKN();
            }, 200);
        }

        /// <summary>
        /// Selecciona el √≠tem (p√°gina) a mostrar
        /// </summary>
        /// <param name="item">Item.</param>
        public void SelectFragment (GPL item)
        {
            this.MoveToPage (item, true);
        }

        /// <summary>
        /// Group items are not in _shownItems and are ignored. The PageSelected event that can
        /// follow re-enters SelectItem with byMenu false, which does not call back here, so the two
        /// paths do not loop.
        /// </summary>
        private void MoveToPage (GPL item, bool byUser)
        {
            try
            {
                lastSelectedItem = item;
                int index = _allItems == null ? -1 : _shownItems.IndexOf (item);
                if (index != -1)
                    paginador.SetCurrentItem (index, false);
            }
            catch (Exception ex)
            {
                YK.G (OJK.N (67383), new object[]{ ex.ToString () });
            }
        }

        /// <summary>
        /// With byMenu true, reselecting the current item returns true at once unless VZ.T accepts
        /// it. Only items in _shownItems can be selected; groups and null are logged and return
        /// false. The content view and the list must still exist.
        /// </summary>
        private bool SelectItem (GPL item, bool byUser, bool showMenu, bool byMenu = true)
        {
            if (byMenu == true) {
                if (selectedItem == item) {
                    if (!VZ.T (item))
                        return true;
                }
            }

            try{
                if (_shownItems != null && _shownItems.Contains(item))
                {
    				if (AndroidExtensions.aje (this.ContentView) || AndroidExtensions.aje (listView)) {
    					YK.U (OJK.N (67468), Array.Empty<object> ());
    					return false;
    				}
                    // When VZ.T accepts the item, the pager adapter is refreshed before the
                    // selection changes.
                    if (VZ.T (item)) {
                        pagerAdapter.NotifyDataSetChanged ();
                    }
                    
                    selectedItem = item;

                    (listView.Adapter as BaseAdapter).NotDisposed (adapter => adapter.NotifyDataSetChanged ());
                    this.AMActionBar.NotDestroyed(actionBar => actionBar.ZL(item, true));

                    if (byMenu == true )
                        this.LateShowSecondaryMenu (showMenu);

                    return true;
                }

                YK.U (OJK.N (67579), new object[]{ item.Caption, ApplicationItem.Caption });
                return false;
            }catch(Exception ex){
                YK.G (OJK.N (67723), new object[]{ ex.ToString () });
                return false;
            }
        }

        /* Funci√≥n que devuelve el nivel de cada item */
        int Nivel(GPL item)
        {
            // ApplicationItem is level 0, its children level 1, and grandchildren level 2. A
            // parent chain that never reaches ApplicationItem stops at null.
            if (item == null || item == ApplicationItem)
                return 0;
            else
                return Nivel (item.Parent) + 1;

        }


        /* Funci√≥n que carga el item secundario */
        public void LoadSecondaryMenu(int position, View convertView, GPL item)
        {
            // In the icons-on-top layout the selected row keeps its normal background, and only
            // its title and icon take the selected colors.
            bool _transparent = (this.menuConfig != null && this.menuConfig.IconAlignment == DWAlignment.Top);
            if (item == selectedItem && !_transparent)
            {
                convertView.SetBackgroundColor(this.titleSelectedColor);
            }
            else
            {
                var bgcolor = position % 2 == 0 ? this.itemOddColor : this.itemEvenColor;

                convertView.SetBackgroundDrawable(new SYN(new int[]{ (int)bgcolor }, new int[] {(int)titleSelectedColor}, null));
            }

            var pimc = convertView.Tag as PO;

            if (pimc != null)
            {
                int deep = Nivel(item);
                pimc.Tag = item.Id;
                pimc.Title.SetText (item.Caption, TextView.BufferType.Normal);
                // The indent is (deep - 1) × 18 before conversion: level 1 gives 0 and level 3
                // gives 36.
                int leftPadding = global::Pelvedor.Theme.ConvertDimension((deep-1)*18f);

                // Both bool operands are evaluated with the single &, which gives the same result
                // as &&. Selected in the top layout gives titleSelectedColor; otherwise nested
                // rows use bodyColor and top-level rows use titleColor.
                pimc.Title.SetTextColor(item == selectedItem & _transparent ? this.titleSelectedColor: deep > 1 ? this.bodyColor : this.titleColor);

                // Si el Item no tiene √≠cono, ocultar la celda de imagen
                if (string.IsNullOrEmpty (item.Image) || (menuConfig != null && menuConfig.IconAlignment == DWAlignment.Hide)) {
                    pimc.Image.CIN ();
                    pimc.Image.Visibility = ViewStates.Gone;
                    AndroidExtensions.T (pimc.Title, leftPadding, 0, 0, 0);
                } else {
                    pimc.Image.YIN = (item == selectedItem & _transparent) ? this.bodySelectedColor : this.iconColor;
                    pimc.Image.ImageUrl = item.Image;
                    pimc.Image.Visibility = ViewStates.Visible;
                    AndroidExtensions.T (pimc.Image, leftPadding, 0, 0, 0);
                }
            }
        }
        /* Funci√≥n que carga el item secundario layout */
        public void PreLoadViewItem(ref View convertView)
        {
            int height = global::Pelvedor.Theme.ConvertDimension(44f);
            // The configured CellHeight can raise the row height above the 44 default but never
            // lower it.
            if (menuConfig != null) height = Math.Max (height, menuConfig.CellHeight);

            convertView.LayoutParameters.Height = height;

            PO pimc = new PO () {
                Title = convertView.FindViewById <TextView> (2131493114),
                Image = convertView.FindViewById <DWImageView> (2131493113)
            };

            convertView.Tag = pimc;


            if (this.menuConfig != null)
            {
                pimc.Title.TextSize = (float)this.menuConfig.TextSizeForAndroid;
                if (this.menuConfig.boldFont)
                {
                    pimc.Title.SetTypeface (Typeface.DefaultBold, TypefaceStyle.Bold);
                }

                AndroidExtensions.T (pimc.Title, ApplicationItem.OT, "");


                var layoutControl = convertView.FindViewById <LinearLayout> (2131493112);

                // Icons-on-top layout: the row stacks the icon above the text, centered, with a 52
                // dip icon.
                if (layoutControl != null && menuConfig.IconAlignment == DWAlignment.Top)
                {
                    // Hacemos una disposici√≥n vertical
                    //
                    layoutControl.Orientation = Orientation.Vertical;

                    // Centramos el contenido
                    //
                    layoutControl.SetGravity(GravityFlags.CenterHorizontal);

                    // Aumentamos el tama√±o de la imagen a 52
                    //
                    pimc.Image.LayoutParameters.Width = 52.Dip ();
                    pimc.Image.LayoutParameters.Height= 52.Dip ();

                    int padding = (int)IU.T (10f, ComplexUnitType.Dip);

                    pimc.Image.SetPadding(padding, padding, padding, 0);

                    // Centralizamos el texto
                    //
                    pimc.Title.Gravity = GravityFlags.CenterHorizontal;
                }
            }
        }

        /// <summary>
        /// Returns early when the view or its 2131493266 child is missing.
        /// </summary>
        private void SetUpSecondaryMenu(View view)
        {
            if (AndroidExtensions.aje (view))
				return;
            
            var lienzo = view.FindViewById<View>(2131493266);
            if (AndroidExtensions.aje (lienzo))
				return;
            
            try
            {
                var af = new KS (this) { PL = ApplicationItem.OT };
                // AddView at this index places the new view before that child, and index 0 is used
                // when the child is not a direct child of view. Layout params of -1 mean
                // MATCH_PARENT both ways.
                var indexStl = (view as Android.Views.ViewGroup).IndexOfChild (lienzo);

                if (indexStl == -1)
                    indexStl = 0;

                af.MinWidht = AndroidExtensions.Ios (320);
                (view as Android.Views.ViewGroup).AddView (af, indexStl, new RelativeLayout.LayoutParams (-1, -1));
                af.JL ((Pelvedor.Style)null);
            }
            catch (Exception ex)
            {
                YK.G (OJK.N (67842), new object[]{ ex.ToString () });
            }
        }   

        private void CreateApplicationLayout()
        {
            SetUpSecondaryMenu (secondaryMenu);
        }

        #region Actionbar

        private void LoadActionBar()
        {
            // The bar is styled from ApplicationItem with its info and back buttons and status bar
            // removed, then added to the same container that SetUpSecondaryMenu looks up.
            var barView = new AMActionBar (this, ApplicationItem.OT);
            barView.Style (ApplicationItem, true);
            barView.RemoveInfoButton ();
            barView.StatusBarEnabled = false;
            barView.RemoveBackButton ();
            AndroidExtensions.Y (barView, AndroidExtensions.Ios (200));
            barView.AddTo (secondaryMenu.FindViewById<LinearLayout> (2131493266), Int32.MaxValue);
        }

        #endregion
        public override void SetContentView (int layoutResID)
        {
            this.SetContentView(this.LayoutInflater.Inflate(layoutResID, null));
        }
        public override void SetContentView(View view)
        {
            this.SetContentView(view, new ViewGroup.LayoutParams(-1, -1));
        }

        /// <summary>
        /// Every overload funnels here, so each content view is also registered with the helper as
        /// the view above the menu.
        /// </summary>
        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            base.SetContentView(view, @params);
            this.helper.RegisterAboveContentView(view, @params);
        }

        public void SetRootMenu (int layoutResId)
        {
            this.SetRootMenu (this.LayoutInflater.Inflate (layoutResId, null));
        }

        public void SetRootMenu (View view)
        {
            // Stored first so later lookups in OnCreate can find views inside it.
            this.secondaryMenu = view;
            this.ZKN (view, new ViewGroup.LayoutParams (-1, -1));
        }

        public SlidingMenu GetSlidingMenu ()
        {
            return A.WG.Q<SlidingActivityHelper, SlidingMenu> (this.helper, h => h.GetSlidingMenu ());
        }

        public void ToggleMenu()
        {
            ToggleMenu (true);
        }

        /// <summary>
        /// Calls ShowMenu, so this only opens the menu; the flag controls animation.
        /// </summary>
        public void ToggleMenu(bool animation = true)
        {
            GetSlidingMenu ().NotDestroyed(sm => sm.ShowMenu(animation));
        }

        public void ShowSecondaryMenu()
        {
            helper.ShowSecondaryMenu();
        }

        public void SetSlidingActionBarEnabled(bool b)
        {
            helper.SetSlidingActionBarEnabled(b);
        }

        /// <summary>
        /// A custom back action comes first. With the menu open, back leaves through
        /// UIManager.Back; otherwise it opens the menu, so from a page the first press shows the
        /// menu and the second leaves.
        /// </summary>
        public override void OnBackPressed()
        {
            if (UIManager.CustomBackPressedAction())
                return;
            
            if (this.GetSlidingMenu ().NotDisposed (sm => sm.IsMenuShowing())) {
                UIManager.Back (this.ApplicationItem, this, true);
                return;
            }

            ToggleMenu ();
        }
        #region Ayuda
        internal static void PreInitializeWidget (GPL item)
        {
            // The same number 23 appears in the class's CN attribute. When CSL.N also returns
            // false, the item's controller type is set to ZQL.
            if (BN.aen (item[OJK.N (66277)]) == 23 ) {
                if ( CSL.N(item) == false ){
                    item.ControllerType = typeof(ZQL);
				}
            }
        }
        #endregion

        #region Implementaci√≥n para la seleccion de un shownItem
        public bool CanSelectItem (GPL item, bool byUser)
        {
            return true;
        }

        /// <summary>
        /// byMenu defaults to true and showMenu is false, so the pager always moves to the item and
        /// UKN follows after 200 ms.
        /// </summary>
        public bool LateSelectItem (GPL item, bool byUser)
        {
            return SelectItem (item, byUser, false);
        }
        #endregion

        private RS LoadActionBarBorder(SlidingMenu slidingMenu)
        {
            var asigantarBackground = new Action<Android.Graphics.Drawables.Drawable> (AsignarBackground);
            // Reached only from InitActionBar after menuConfig and the separator URL are checked;
            // the loaded drawable becomes the sliding menu's shadow through AsignarBackground.
            return XE.G (slidingMenu, this.menuConfig.FacebookVerticalMenuSeperator, asigantarBackground, (Action<string>)null, CacheMode.Persistent, default(System.Drawing.Size));
        }

        private void AsignarBackground(Android.Graphics.Drawables.Drawable drawable)
        {
            OnChildBackgroundDrawable (drawable);
        }
    }
}
