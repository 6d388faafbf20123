/*
 * Builds tab widgets and button drawables from a Pelvedor.Style. Tabs get either a plain text
 * indicator or an inflated header view whose background and title colours come from the style, and
 * each tab's content is an intent from QW.MI for a CMI item, flagged NewTask. CreateButtonDrawable
 * and CreateTabHeader both register custom style images per button state and fall back to table
 * icons or style colours when no custom image exists. GetTabTextColors yields the state/colour
 * pairs that CreateTabHeader turns into title text colours. UpdateTabTitles later rewrites
 * captions on tabs already added, matching tabs to items by position.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	internal static class AAV
	{
		/// <summary>
		/// Fallback icon resource ids, used only when the style has no unsuffixed custom image for
		/// the button type; any type not listed here ends up with a plain "TabCp" colour
		/// background.
		/// </summary>
		static readonly Dictionary<Pelvedor.DWButtonType, int> DefaultButtonIcons = new Dictionary<Pelvedor.DWButtonType, int>
		{
			{ Pelvedor.DWButtonType.SegmentPageDown, 2130837654 },
			{ Pelvedor.DWButtonType.SegmentPageUp, 2130837653 },
			{ Pelvedor.DWButtonType.InfoButton, 2130837657 },
			{ Pelvedor.DWButtonType.CancelButton, 2130837600 }
		};
		internal static void AddTabs(
			TabActivity activity,
			params KeyValuePair<string, CMI>[] items)
		{
			// Tabs are added in array order, so each tab's index equals its item's position; the
			// key serves as both tab tag and text indicator.
			foreach (var item in items)
			{
				var intent = QW.MI(activity, item.Value);
				intent.AddFlags(ActivityFlags.NewTask);
				var spec = activity.TabHost.NewTabSpec(item.Key);
				spec.SetIndicator(item.Key);
				spec.SetContent(intent);
				activity.TabHost.AddTab(spec);
			}
		}
		/// <summary>
		/// When search.I is Gone it is made Visible and search.V gets focus; otherwise the text is
		/// emptied, search.T is called with search.V and null, and search.I is hidden.
		/// </summary>
		internal static void ToggleSearch(
			YX search)
		{
			// The early return keeps the clear-and-hide path for the closing case only.
			if (search.I.Visibility == ViewStates.Gone)
			{
				search.I.Visibility = ViewStates.Visible;
				search.V.RequestFocus();
				return;
			}

			search.V.Text = string.Empty;

			search.T(search.V, null);

			search.I.Visibility = ViewStates.Gone;
		}
		/// <summary>
		/// Entries are added in the order pressed, selected, default, and every custom image uses
		/// Persistent cache mode. With no tint argument, default(Color) is passed through. Example:
		/// SegmentPageUp with no custom image gets the table icon for that type through KL.J,
		/// tinted.
		/// </summary>
		internal static Pelvedor.DWStateListDrawable CreateButtonDrawable(
			View view,
			Pelvedor.Style style,
			Pelvedor.DWButtonType buttonType,
			Color tint = default(Color))
		{
			var drawable = new Pelvedor.DWStateListDrawable();

			if (style.HasCustomButton(buttonType, "Selected"))
			{
				drawable.AddState(
					view,
					Android.Resource.Attribute.StatePressed,
					style.GetCustomButtonImage(buttonType, "Selected"),
					tint,
					cacheMode: Pelvedor.CacheMode.Persistent);
			}

			if (style.HasCustomButton(buttonType, "Normal"))
			{
				// The "Normal" image is registered for the selected state, not as the default
				// entry.
				drawable.AddState(
					view,
					Android.Resource.Attribute.StateSelected,
					style.GetCustomButtonImage(buttonType, "Normal"),
					tint,
					cacheMode: Pelvedor.CacheMode.Persistent);
			}

			// Default entry, in order of preference: the unsuffixed custom image, a table icon
			// with an empty state set, or an untinted ColorDrawable of the style's "TabCp" colour.
			if (style.HasCustomButton(buttonType))
			{
				drawable.AddState(
					view,
					0,
					style.GetCustomButtonImage(buttonType),
					tint,
					cacheMode: Pelvedor.CacheMode.Persistent);
			}
			else if (AAV.DefaultButtonIcons.ContainsKey(buttonType))
			{
				drawable.AddState(
					new int[0],
					KL.J(AAV.DefaultButtonIcons[buttonType]),
					tint);
			}
			else
			{
				var color = style.Y["TabCp"];

				var background = new ColorDrawable(color);

				drawable.AddState(
					new int[0],
					background);
			}

			return drawable;
		}
		/// <summary>
		/// Returns quietly while no tabs exist, throws when tab and item counts differ, and
		/// otherwise sets each tab's title view (id 2131492878) to the caption of the item at the
		/// same index; a tab whose layout lacks that view is skipped.
		/// </summary>
		internal static void UpdateTabTitles(
			TabHost tabHost,
			CMI[] items)
		{
			if (tabHost.TabWidget.ChildCount == 0)
			{
				return;
			}

			if (tabHost.TabWidget.ChildCount != items.Length)
			{
				throw new InvalidOperationException("There is differences in the number of tabs in the tab manager and the number of items in the control array");
			}

			for (var index = 0; index < items.Length; index++)
			{
				var title = tabHost.TabWidget.GetChildTabViewAt(index).FindViewById<TextView>(2131492878);

				if (title != null)
				{
					Pelvedor.AndroidExtensions.ajg(title, items[index].Caption, false);
				}
			}
		}
		internal static void AddStyledTabs(
			Pelvedor.Style style,
			TabHost tabHost,
			CMI[] items)
		{
			AddStyledTabs(style, tabHost, items, Pelvedor.DWButtonType.TabHeaderButton);
		}
		/// <summary>
		/// Text colours are computed once and shared by every header. Tabs are tagged with item.Id
		/// as a string, while UpdateTabTitles matches tabs by index rather than by these tags.
		/// </summary>
		internal static void AddStyledTabs(
			Pelvedor.Style style,
			TabHost tabHost,
			CMI[] items,
			Pelvedor.DWButtonType buttonType)
		{
			var textColors = GetTabTextColors(style, default(Color));

			foreach (var item in items)
			{
				var indicator = CreateTabHeader(style, item.Caption, buttonType, textColors, null);
				var intent = QW.MI(tabHost.Context, item);
				intent.AddFlags(ActivityFlags.NewTask);
				var spec = tabHost.NewTabSpec(item.Id.ToString());
				spec.SetIndicator(indicator);
				spec.SetContent(intent);
				tabHost.AddTab(spec);
			}
		}
		/// <summary>
		/// A color equal to default(Color) counts as not given and is replaced by the style's "Tab"
		/// colour. Example: when style.H("TabCpSel", true) is true the list is [(StateSelected,
		/// TabCpSel), (StatePressed, TabCpSel), (0, Tab)]; otherwise only the last pair is
		/// returned. The state-0 pair is always last.
		/// </summary>
		public static List<KeyValuePair<int, int>> GetTabTextColors(
			Pelvedor.Style style,
			Color color = default(Color))
		{
			var colors = new List<KeyValuePair<int, int>>();

			if (style.H("TabCpSel", true))
			{
				colors.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int)style.Y["TabCpSel"]));

				colors.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StatePressed, (int)style.Y["TabCpSel"]));
			}

			colors.Add(new KeyValuePair<int, int>(0, (int)(color == default(Color) ? style.Y["Tab"] : color)));

			return colors;
		}
		/// <summary>
		/// A null textColors falls back to GetTabTextColors with no colour. The header is inflated
		/// from layout 2130903168 and wrapped by MU.W; the icon and title children are styled only
		/// when Pelvedor.AndroidExtensions.ajd returns false for them.
		/// </summary>
		internal static View CreateTabHeader(
			Pelvedor.Style style,
			string caption,
			Pelvedor.DWButtonType buttonType = Pelvedor.DWButtonType.TabHeaderButton,
			List<KeyValuePair<int, int>> textColors = null,
			FXI font = null)
		{
			var hasCustomButton = style.HasCustomButton(buttonType);
			if (textColors == null)
			{
				textColors = GetTabTextColors(style, default(Color));
			}

			var header = MU.W(((LayoutInflater)PT.W.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(2130903168, null));
			var icon = header.W<Pelvedor.DWImageView>(2131493288);

			if (!Pelvedor.AndroidExtensions.ajd(icon))
			{
				var background = default(Android.Graphics.Drawables.Drawable);
				if (hasCustomButton)
				{
					var states = new Pelvedor.DWStateListDrawable()
					{
						StretchDrawables = true
					};

					// The unsuffixed image becomes the default entry, added last with Lru cache
					// mode, while the pressed and selected entries use Persistent.
					var image = style.GetCustomButtonImage(buttonType, string.Empty);

					if (style.HasCustomButton(buttonType, "Selected"))
					{
						states.AddState(icon, Android.Resource.Attribute.StatePressed, style.GetCustomButtonImage(buttonType, "Selected"), cacheMode: Pelvedor.CacheMode.Persistent);
					}

					// SegmentButton and TabHeaderButton always get a selected entry, even without
					// a "Normal" image. When the "Normal" lookup returns the same string as the
					// base image, the "Selected" image is used instead, so the selected state does
					// not repeat the base image.
					if (style.HasCustomButton(buttonType, "Normal") || buttonType == Pelvedor.DWButtonType.SegmentButton || buttonType == Pelvedor.DWButtonType.TabHeaderButton)
					{
						var normalImage = style.GetCustomButtonImage(buttonType, "Normal");
						if (string.Equals(image, normalImage))
						{
							normalImage = style.GetCustomButtonImage(buttonType, "Selected");
						}

						states.AddState(icon, Android.Resource.Attribute.StateSelected, normalImage, cacheMode: Pelvedor.CacheMode.Persistent);
					}

					states.AddState(icon, 0, image, cacheMode: Pelvedor.CacheMode.Lru);

					background = states;
				}
				else
				{
					// With no custom image, selected and pressed share a ColorDrawable of HEI.C
					// applied to "TabCp" and "Tab", and the wildcard entry covers all other states
					// with plain "TabCp".
					var color = style.Y["TabCp"];

					var selectedBackground = new ColorDrawable(HEI.C(color, style.Y["Tab"]));

					var stateList = new StateListDrawable();

					stateList.AddState(new int[] { Android.Resource.Attribute.StateSelected }, selectedBackground);

					stateList.AddState(new int[] { Android.Resource.Attribute.StatePressed }, selectedBackground);

					stateList.AddState(StateSet.WildCard.ToArray(), new ColorDrawable(color));

					background = stateList;
				}

				icon.SetBackgroundDrawable(background);
			}

			var title = header.W<TextView>(2131492878);

			if (!Pelvedor.AndroidExtensions.ajd(title))
			{
				Pelvedor.AndroidExtensions.ajg(title, caption, false);

				title.SetTextColor(LL.I(textColors.ToArray()));
				Pelvedor.AndroidExtensions.G(title, style, "");
				Pelvedor.AndroidExtensions.G(title, true);

				// Without a font, the title keeps whatever typeface and size it has after the
				// calls above.
				if (font != null)
				{
					if (font.X)
					{
						title.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
					}

					title.TextSize = (float)font.AI;
				}
			}

			return header;
		}
	}
}
