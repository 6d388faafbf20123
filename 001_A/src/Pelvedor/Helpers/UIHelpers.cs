/*
 * Static helpers that build tab hosts, toggle a search bar, and create state-dependent backgrounds
 * and text colors from a Style. Tab creation turns each ApplicationItem into an intent through
 * UIManager and then into a TabSpec. The custom variant builds each tab header through
 * CreateTabView, which gets its text colors from CreateTabColorStates. Backgrounds come from
 * custom button images in the style when present, and otherwise from bundled images in
 * BUTTON_IMAGES or from style colors. In every state list here the catch-all entry is added last,
 * because the first matching state wins.
 */
using System;
using Android.Widget;
using Android.Views.Animations;
using Android.Views;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Java.Lang;
using Android.Util;
using Pelvedor.Helpers;


namespace Pelvedor.Helpers {
	/// <summary>
	/// User interface helpers.
	/// </summary>
	static class UIHelpers {
		/// <summary>
		/// The button images.
		/// </summary>
        private static readonly Dictionary<DWButtonType, int> BUTTON_IMAGES = new Dictionary<DWButtonType, int>() {
			{DWButtonType.SegmentPageDown 		, Resource.Drawable.ic_downarrow},
			{DWButtonType.SegmentPageUp 		, Resource.Drawable.ic_uparrow},
			{DWButtonType.InfoButton 			, Resource.Drawable.ic_bi_info_blue},
			{DWButtonType.CancelButton 			, Resource.Drawable.close},
		};

		/// <summary>
		/// Creates the tabs.
		/// </summary>
		/// <param name="owner">Owner.</param>
		/// <param name="objects">Tab captions and items.</param>
		internal static void CreateTabs(global::Android.App.TabActivity owner, params KeyValuePair<string,ApplicationItem>[] objects) {
			// Each pair's key is used both as the tab's tag and as its indicator text, and its
			// value becomes the tab's content intent.
			foreach(var obj in objects){
				var intent = UIManager.CreateIntent(owner, obj.Value);
				intent.AddFlags (ActivityFlags.NewTask);
				var spec = owner.TabHost.NewTabSpec(obj.Key);
				spec.SetIndicator (obj.Key);
				spec.SetContent (intent);
				owner.TabHost.AddTab (spec);
			}
		}

		/// <summary>
		/// Toggles the search bar.
		/// </summary>
		/// <param name="iSupportSearchInterface">I support search interface.</param>
		internal static void ToggleSearchBar(ISupportSearch iSupportSearchInterface){
            // A hidden bar is shown and focused. A visible bar has its text cleared and the search
            // handler run with the empty text before it is hidden, so the current filter is reset.
            if (iSupportSearchInterface.SearchBar.Visibility == ViewStates.Gone) {
                iSupportSearchInterface.SearchBar.Visibility = ViewStates.Visible;
				iSupportSearchInterface.EditTextBox.RequestFocus();
			}else{
				iSupportSearchInterface.EditTextBox.Text = string.Empty;
				iSupportSearchInterface.HandleSearch (iSupportSearchInterface.EditTextBox, null);
                iSupportSearchInterface.SearchBar.Visibility = ViewStates.Gone;
			}
		}
			
		/// <summary>
		/// Creates the button state list.
		/// </summary>
		/// <returns>The button state list.</returns>
		/// <param name="view">View.</param>
		/// <param name="style">Style.</param>
		internal static DWStateListDrawable CreateButtonStateList(View view, Style style, DWButtonType buttonType, Color color = new Color()) {
			DWStateListDrawable d = new DWStateListDrawable ();
			// Pressed and Selected images are added before the default entry because the drawable
			// uses the first state that matches.
			if (style.HasCustomButton (buttonType, "Pressed")) {
				d.AddState (view,
					global::Android.Resource.Attribute.StatePressed,
					style.GetCustomButtonImage (buttonType, "Pressed"),
					color);
			}
			if (style.HasCustomButton (buttonType, "Selected")) {
				d.AddState (view,
					global::Android.Resource.Attribute.StateSelected,
					style.GetCustomButtonImage (buttonType, "Selected"),
					color);
			}
			// The default entry uses the style's custom image if there is one, then the bundled
			// image for the button type, and then a plain ControlBackgroundColor fill.
			if (style.HasCustomButton (buttonType, null)) {
				d.AddState (view, 0,
					style.GetCustomButtonImage (buttonType, null),
					color);
			} else {
				if (BUTTON_IMAGES.ContainsKey (buttonType)) {
					d.AddState (new int[0], ImageHandler.GetResourceDrawable (BUTTON_IMAGES [buttonType]), color);
				} else {
					d.AddState (new int[0], 
						new ColorDrawable (
						style.Colors ["ControlBackgroundColor"]));
				}
			}
			return d;
		}

		internal static void UpdateIndicatorOfCustomTabs(TabHost menuTabs, ApplicationItem[] applicationItem) {
			// With no tabs yet there is nothing to relabel. Otherwise the counts must match,
			// because captions are assigned by position.
			if (menuTabs.TabWidget.ChildCount == 0) {
				return;
			}
			if (menuTabs.TabWidget.ChildCount != applicationItem.Length) {
				throw new InvalidOperationException("tab count should match");
			}

			for (int i = 0; i < applicationItem.Length; i++)
			{
				View tabViewHead = menuTabs.TabWidget.GetChildTabViewAt(i);
				TextView caption = tabViewHead.FindViewById<TextView>(Resource.Id.tv);
				if (caption != null)
				{
					caption.SetNormalText(applicationItem[i].Caption, false);
				}
			}
		}

		/// <summary>
		/// Create custom tabs.
		/// </summary>
		/// <param name="style">Style.</param>
		/// <param name="menuTabs">Menu tabs.</param>
		/// <param name="applicationItem">Application item.</param>
		internal static void CreateCustomTabs(Style style, TabHost menuTabs, ApplicationItem[] applicationItem){
			// Uses the tab header button type for the headers.
			CreateCustomTabs (style, menuTabs, applicationItem, DWButtonType.TabHeaderButton);
		}

		/// <summary>
		/// Create custom tabs.
		/// </summary>
		/// <param name="style">Style.</param>
		/// <param name="menuTabs">Menu tabs.</param>
		/// <param name="applicationItem">Application item.</param>
		/// <param name="buttonType">Button type.</param>
		internal static void CreateCustomTabs(Style style, TabHost menuTabs, ApplicationItem[] applicationItem, DWButtonType buttonType){
			// The color states are built once and shared by all the tab views.
			List<KeyValuePair<int, int>> colorStates = CreateTabColorStates (style);
			foreach (ApplicationItem item in applicationItem) {
				View tabView = CreateTabView (style, item.Caption, buttonType, colorStates);
				Intent intent = UIManager.CreateIntent (menuTabs.Context, item);
				intent.AddFlags (ActivityFlags.NewTask);
				// The tab's tag is the item's Id as a string.
				TabHost.TabSpec spec = menuTabs.NewTabSpec (item.Id.ToString());
				spec.SetIndicator (tabView);
				spec.SetContent (intent);
				menuTabs.AddTab (spec);
			}
		}

		/// <summary>
		/// Creates the tab color states.
		/// </summary>
		/// <returns>The tab color states.</returns>
		/// <param name="style">Style.</param>
		public static List<KeyValuePair<int, int>> CreateTabColorStates(Style style, Color normalColor = new Color()){
			List<KeyValuePair<int, int>> colorStates = new List<KeyValuePair<int, int>> ();
			// Selected and pressed text use SelectionTextColor only when the style defines it.
			// Otherwise those states fall through to the default entry.
			if (style.HasColor ("SelectionTextColor", true)) {
				colorStates.Add (new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, style.Colors ["SelectionTextColor"]));
				colorStates.Add (new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, style.Colors ["SelectionTextColor"]));
			}
			// The state 0 entry is the catch-all and is added last. A normalColor left at its
			// default value is replaced by the style's ControlTextColor.
			colorStates.Add (new KeyValuePair<int, int>(0, (normalColor == new Color())? style.Colors ["ControlTextColor"]: normalColor));
			return colorStates;
		}

		/// <summary>
		/// Creates the tab view.
		/// </summary>
		/// <returns>The tab view.</returns>
		/// <param name="style">Style.</param>
		/// <param name="tabItem">Tab item.</param>
		/// <param name="buttonType">Button type.</param>
		/// <param name="colorStates">Color states.</param>
		/// <param name="menuLayout">Menu layout.</param>
		internal static View CreateTabView(Style style, string tabItem, DWButtonType buttonType = DWButtonType.TabHeaderButton, List<KeyValuePair<int, int>> colorStates = null, MenuLayoutData menuLayout = null){
			bool customMenuButton = style.HasCustomButton (buttonType		, null);

			// Callers that build many tabs pass in precomputed states; otherwise the states are
			// built here.
			if (colorStates == null) {
				colorStates = CreateTabColorStates (style);
			}

			// The layout is inflated from the application's main context without a parent. It must
			// contain an image view iv and a text view tv.
			BaseView result = BaseView.GetInstance(LayoutInflater.From (Application.MainContext).Inflate (Resource.Layout.tab_layout, null));

			DWImageView image = result.FindView<DWImageView> (Resource.Id.iv);

            if (!image.IsDestroyed())
            {
				// Handle custom button
				if(customMenuButton){ 
					DWStateListDrawable d = new DWStateListDrawable();
					d.StretchDrawables = true;

					string normalImage = style.GetCustomButtonImage(buttonType, string.Empty);
					if (style.HasCustomButton(buttonType, "Pressed"))
							d.AddState(image, 
                              global::Android.Resource.Attribute.StatePressed,
							  style.GetCustomButtonImage(buttonType, "Pressed"));

					// Segment and tab header buttons always get a selected state, so the current
					// tab can be told apart.
					if (style.HasCustomButton(buttonType, "Selected") || buttonType == DWButtonType.SegmentButton || buttonType == DWButtonType.TabHeaderButton) {
						string selectedImage = style.GetCustomButtonImage(buttonType, "Selected");

						// If the selected image is the same as the normal one, the pressed image
						// is used for selection instead, so the selected tab still looks
						// different.
						if (string.Equals(normalImage, selectedImage))
							selectedImage = style.GetCustomButtonImage(buttonType, "Pressed");
						
						d.AddState(image, global::Android.Resource.Attribute.StateSelected, selectedImage);
					}
					// The normal image goes last as the fallback for every other state.
					d.AddState(image, 0, normalImage, new Color(), new Color(), CacheMode.Lru);
                    image.SetBackgroundDrawable(d);
				} else {
					Color normalColor = style.Colors ["ControlBackgroundColor"];
					var selectedOverlayColor = style.Colors ["SelectionColor"];
					// Selected and pressed states show the background blended with SelectionColor
					// through MenuItem.ColorWithOverlayColor. The wildcard entry, added last,
					// covers every other state.
					ColorDrawable selectedColor = new ColorDrawable(MenuItem.ColorWithOverlayColor(normalColor, selectedOverlayColor));
					ColorDrawable defaultColor = new ColorDrawable (normalColor);

					StateListDrawable background_image = new StateListDrawable ();
                    background_image.AddState(new[] { global::Android.Resource.Attribute.StateSelected }, selectedColor);
                    background_image.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, selectedColor);
					background_image.AddState(StateSet.WildCard.ToArray(), defaultColor);
					image.SetBackgroundDrawable (background_image);
				} 
			}

			TextView tab = result.FindView<TextView>(Resource.Id.tv);
			if (!tab.IsDestroyed ()) {
				tab.SetNormalText (tabItem, false);
				tab.SetTextColor (ColorUtil.CreateColorStateList (colorStates.ToArray ()));
				tab.SetFont (style);
				// The text view's background is cleared, and state backgrounds are set only on the
				// image view.
				tab.DestroyBackground ();
				// Optional menu layout data sets the weight and size after the style font has been
				// applied, so it overrides the style.
				if (menuLayout != null) {
					if (menuLayout.boldFont)
						tab.SetTypeface (Typeface.DefaultBold, TypefaceStyle.Bold);
					tab.TextSize = menuLayout.TextSizeForAndroid;
				}
			}
			return result;
		}
	}
}
