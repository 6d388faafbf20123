/*
 * Resolves theme settings for the app, as one static front over a single ThemeBase instance.
 * Colors, fonts and images are read through StringLookup objects whose lambdas call the matching
 * ThemeBase pick method, while the setters write back into that same instance. Typefaces are
 * loaded from the app's font assets and cached by file name until a font is reassigned. Font sizes
 * are adjusted by a cached designer offset plus a user offset and then multiplied by a zoom
 * factor. That zoom is taken from the current item's zoom options and the screen size stored
 * through SetScreenSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Pelvedor.Components.Animation.Transition;

using Color = Android.Graphics.Color;
using DisplayMetrics = Android.Util.DisplayMetrics;
using Math = System.Math;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;

namespace Pelvedor
{
	class FontDefinition
	{
		public string Regular;
		public string Bold;
		public string Italic;
		public string FamilyName;

		/// <summary>
		/// Parameters shadow the fields, so each fallback reads the arguments: FontDefinition("F",
		/// null, "b.ttf") sets Regular, Bold and Italic all to "b.ttf", and only when both Regular
		/// and Bold are null do all three stay null.
		/// </summary>
		public FontDefinition(string FamilyName, string Regular, string Bold = null, string Italic = null)
		{
			this.FamilyName = FamilyName;
			this.Regular = Regular ?? Bold;
			this.Bold = Bold ?? Regular;
			this.Italic = Italic ?? Regular ?? Bold;
		}
	}

	static partial class Theme
	{
		public static bool HasTransparantNavigationBar
		{
			get
			{
				// Checked in order, so the NavigationBarColor lookup only happens when the bar is
				// shown and the global flag is not true; a fully transparent color (alpha 0) also
				// counts.
				if (!AppData.MitaDex.DreamApp.ShowNavigationbar)
					return true;

				if (Validation.TryParseBoolDefault(theme.PickValueFromGlobalTheme("TransparantNavigationBar"), false))
					return true;

				return Colors["NavigationBarColor"].A == 0;
			}
		}

		static Color ToColor(string value)
		{
			return ColorUtil.FromHex(value);
		}

		static string ToImage(string value)
		{
			if (value.Contains("://"))
				return value;

			return "http://" + value;
		}

		const string DefaultFontLookupKey = "Default";
		/// <summary>
		/// The indexer's keys are handed to the pick method, so Colors["IconColor",
		/// "HeaderTextColor"] lets the theme pick among several keys; the picked hex string is then
		/// parsed into a Color.
		/// </summary>
		static StringLookup<Color> colors = new StringLookup<Color>(keys => ToColor(theme.PickColor(keys)));
		static StringLookup<string> fonts = new StringLookup<string>(keys => theme.PickFont(keys));

		/// <summary>
		/// Keyed by font family name ignoring case, while CachedFonts below is keyed by the exact
		/// asset file name.
		/// </summary>
		internal static Dictionary<string, FontDefinition> CustomFontList = new Dictionary<string, FontDefinition>(StringComparer.InvariantCultureIgnoreCase);
		private static Dictionary<string, Typeface> CachedFonts = new Dictionary<string, Typeface>();

		/// <summary>
		/// Declared after the lookups that use it, which works because their lambdas only read this
		/// field when a lookup runs, not during static initialization.
		/// </summary>
		static ThemeBase theme = new ThemeBase();
		static StringLookup<string> images = new StringLookup<string>(keys => theme.PickImage(keys));

		/// <summary>
		/// True when the theme supplied a color, an image or both for the given keys.
		/// </summary>
		internal static bool PickPair(string colorkey, string imagekey, out string color, out string image)
		{
			theme.PickExactPair(colorkey, imagekey, out color, out image);
			return color != null || image != null;
		}

		internal static bool PickPairKey(string colorkey, string imagekey, out string color, out string image)
		{
			theme.PickExactPairKey(colorkey, imagekey, out color, out image);
			return color != null || image != null;
		}

		internal static StringLookup<Color> Colors
		{
			get
			{
				return colors;
			}
		}

		internal static StringLookup<string> Fonts
		{
			get
			{
				return fonts;
			}
		}

		internal static Color ColorWithFallback(string key, Color fallback)
		{
			if (HasColor(key))
				return Colors[key];

			return fallback;
		}

		internal static float GetColumns()
		{
			return 1;
		}

		/// <summary>
		/// Marks the font size offset as not yet computed; InternalConvertFontSize recomputes
		/// whenever the cached offset is at or below this value.
		/// </summary>
		const float TextOffSetEmpty = -100f;

		public static Color TitleColor
		{
			get
			{
				return Colors["HeaderTextColor"];
			}
		}

		public static Color SubTitleColor
		{
			get
			{
				return Colors["ThirdTextColor"];
			}
		}

		public static Color TextEntryColor
		{
			get
			{
				return Colors["TextEntryColor"];
			}
		}

		public static Color BodyColor
		{
			get
			{
				return Colors["TextColor"];
			}
		}

		public static Color SubscriptColor
		{
			get
			{
				return Colors["ThirdTextColor"];
			}
		}

		public static Color LinkColor
		{
			get
			{
				return Colors["ThirdTextColor"];
			}
		}

		public static Color IconColor
		{
			get
			{
				return Colors["IconColor", "HeaderTextColor"];
			}
		}

		public static int ConvertDimension(int value)
		{
			return Util.ConvertiPhonePixelsToThisDevicePixels(value);
		}

		public static int ConvertDimension(float value)
		{
			// Rounds by adding 0.49 and truncating, so 2.51 becomes 3 but 2.5 becomes 2.
			return Util.ConvertiPhonePixelsToThisDevicePixels((int)(value + 0.49f));
		}

		public static float ConvertToDip(float value)
		{
			// Turns pixels into density-independent units: 300 pixels at density 2 gives 150.
			var density = Application.MainContext.Resources.DisplayMetrics.Density;
			return value / density;
		}

		public static float TextHeight(float textSize)
		{
			// Allows 10 percent above the font size, converted from sp to device units.
			return Util.ConvertValueToDimension(textSize * 1.1f, global::Android.Util.ComplexUnitType.Sp);
		}

		internal static Size GetWindowDimensions()
		{
			var window = Application.MainContext.GetSystemService("window").JavaCast<IWindowManager>().DefaultDisplay;

			var size = Size.Empty;
			//Yay, another ugly sdk check to work around one of Androids many short comings...
			if ((int) Build.VERSION.SdkInt >= 12)
			{
				var data = new DisplayMetrics();
				window.GetMetrics(data);

				size.Width = data.WidthPixels;
				size.Height = data.HeightPixels;
			}
			else
			{
				size.Width = window.Width;
				size.Height = window.Height;
			}

			return size;
		}

		static int BackgroundResolutionFraqtion
		{
			get
			{
				return 1;
			}
		}

		static string ColorChannelToHex(float channel)
		{
			// Channel is expected in 0..1 and is truncated, not rounded: 0.5 gives 127, written
			// "7F".
			return string.Format("{0:X2}", (int) (channel*255));
		}

		internal static void SetColor(string key, Color color, ApplicationItem item = null, bool saveToAppItem = false)
		{
			var colorString = ColorUtil.ToHex(color);
			// Both conditions must hold to store the color under the item-qualified key; passing
			// an item without saveToAppItem writes the plain key.
			if ((item != null) & saveToAppItem)
				theme.SetColor(theme.FullKeyForItem(key, item), colorString);
			else
				theme.SetColor(key, colorString);
		}

		private static Typeface InstantiateFont(string fullname)
		{
			string key = fullname;
			Typeface cachedFont;
			// A failed load is logged and yields null, and null is never cached, so a later call
			// for the same file tries the asset again.
			if (!CachedFonts.TryGetValue(key, out cachedFont))
			{
				try
				{
					cachedFont = Typeface.CreateFromAsset(Application.MainContext.Assets, "fonts/" + fullname);
				}
				catch (Exception e)
				{
					Log.Error("Couldn't load font '{0}' {1}", fullname, e.ToString());
					cachedFont = null;
				}

				if (cachedFont != null)
					CachedFonts.Add(key, cachedFont);
			}
			return cachedFont;
		}

		internal static string GetFontName(string font = DefaultFontLookupKey)
		{
			return Fonts[font];
		}

		internal static Typeface GetFont(string font = DefaultFontLookupKey)
		{
			var name = Fonts[font];
			// The resolved name must be a registered custom family; otherwise null is returned and
			// callers keep the platform font. Only the family's Regular file is loaded.
			if (string.IsNullOrEmpty(name) || !CustomFontList.ContainsKey(name))
				return null;

			return InstantiateFont(CustomFontList[name].Regular);
		}

		internal static void SetFont(string name, string font = DefaultFontLookupKey)
		{
			theme.SetFont(font, name);
			// The whole typeface cache is dropped, not only the entry for this key.
			CachedFonts.Clear();
		}

		/// <summary>
		/// Offset derived from the theme's DefaultFontSize; broodTextOffsetUser holds the user
		/// setting read at the same time.
		/// </summary>
		private static float broodTextOffset = TextOffSetEmpty;
		private static float broodTextOffsetUser = TextOffSetEmpty;
		/// <summary>
		/// Parsed paddings keyed by their raw string, so equal strings share one DWPadding
		/// instance; entries are never removed.
		/// </summary>
		private static Dictionary<string, DWPadding> PaddingValues = new Dictionary<string, DWPadding>();

		internal static float GetFontSize()
		{
			return 0f;
		}

		internal static TransitionEffect DetailTransition(ApplicationItem item = null, string key = "DetailPageNavigation")
		{
			// Transition returns 0 without designer options and -1 for an unparsable value, so
			// both land on Default, as does 4; 1 and 2 share Tablet.
			switch (Transition(key, item ?? AppData.CurrentItem))
			{
				case 1:
				case 2:
					return TransitionEffect.Tablet;
				case 3:
					return TransitionEffect.StackOut;
				default:
					return TransitionEffect.Default;
				case 5:
					return TransitionEffect.PaperFold;
				case 6:
					return TransitionEffect.CubeOut;
			}
		}

		public static SizeF ScreenSize
		{
			get;
			private set;
		}

		public static void SetScreenSize(SizeF size)
		{
			ScreenSize = size;
		}


		internal static StringLookup<string> Images
		{
			get
			{
				return images;
			}
		}

		public static float BackgroundYOffset
		{
			get
			{
				return -44f;
			}
		}

		public static bool HasDesignerOptions
		{
			get
			{
				return true;
			}
		}

		public static bool HasGlobalParallax
		{
			get { return HasDesignerOptions && MitaDex.Global.DBBool(GetValueAsString("parallax")); }
		}

		public static bool HasUniversalBackground
		{
			get
			{
				return false;
			}
		}

		public static bool HasCustomButton(DWButtonType type, string selectedState=null)
		{
			if (!HasDesignerOptions)
				return false;

			return theme.PickButtonImage(type, selectedState) != null;
		}

		public static string GetCustomButtonImage(DWButtonType type, string selectedState=null)
		{
			return theme.PickButtonImage(type, selectedState, true);
		}

		private static void ClearCacheInternal()
		{
			broodTextOffset = TextOffSetEmpty;
		}

		public static float UserFontSizeOffset
		{
			get
			{
				return (float) MitaDex.Global.DBDouble(SystemInfo.LoadSetting("fontSizeOffset"));
			}
			set
			{
				SystemInfo.SaveSetting("fontSizeOffset", value.ToString());
				// Invalidates the cached offsets so the next conversion picks up the saved value.
				broodTextOffset = TextOffSetEmpty;
			}
		}

		public static float ConvertFontSize(float size, bool useExactSize = false)
		{
			// Multiplied by the zoom of the current item, so the result follows that item's zoom
			// mode.
			return InternalConvertFontSize(size, useExactSize) * GetZoom();
		}

		public static float InternalConvertFontSize(float size, bool useExactSize)
		{
			if (broodTextOffset <= TextOffSetEmpty)
			{
				double value;
				// Values above 40 are read as a percentage of 14: 120 gives 1.2*14-14 = 2.8.
				// Smaller values are a point size: 16 gives an offset of 2. An unparsable value
				// gives 0.
				if(Validation.TryParseDouble(theme.PickValue("DefaultFontSize", null),out value))
				{
					if (value > 40)
						broodTextOffset = (float)value * .01f * 14f - 14f;
					else
						broodTextOffset = (float)(value - 14);
				}
				else
				{
				broodTextOffset = 0f;
				}
				broodTextOffsetUser = UserFontSizeOffset;
			}

			// An exact size ignores the designer offset and applies only the user offset.
			float offset = useExactSize ? broodTextOffsetUser : (broodTextOffsetUser + broodTextOffset);

			// Large text gets half the offset, e.g. size 24 with offset 4 gives 26; sizes above 13
			// and below 20 get the full offset.
			if (size >= 20)
				return size + offset * 0.5f;

			if (size > 13)
				return size + offset;

			// For small text a negative offset is halved and the result can shrink by at most 1:
			// size 12 with offset -4 becomes max(11, 10) = 11, while offset +3 gives 15.
			if (offset < 0)
				offset *= 0.5f;
			return Math.Max(size-1, size + offset);
		}

		internal static bool HasColor(string key, bool useFullKey = true)
		{
			return theme.HasColor(key, useFullKey);
		}

		internal static bool IsFontProperty(string key)
		{
			return theme.IsFontProperty(key);
		}

		internal static void Load(string xml, bool append = false, string prefix = "")
		{
			// Cleared before loading so the next font size conversion reads the DefaultFontSize of
			// the newly loaded theme.
			ClearCacheInternal();
			theme.Load(xml, append, prefix);
		}

		internal static void SetImage(string key, string image, ApplicationItem item=null)
		{
			theme.SetImage(key, image, item);
			if (item != null)
			{
				// The item stores its own serialized theme under "ServerId.Widget"; a null Widget
				// leaves a trailing dot, as in "42.".
				item.Theme = theme.SaveTheme(string.Join(".", item.ServerId, item.Widget ?? string.Empty));
			}
		}

		internal static void RemoveValue(string key, ApplicationItem item = null)
		{
			// Without an item nothing is removed; the call is only logged.
			if (item == null)
			{
				Log.Info("Remove requires an appitem for now.");
				return;

			}
			theme.RemoveValue(theme.FullKeyForItem(key, item));
		}

		internal static void SaveTheme()
		{
			AppData.MitaDex.SaveTheme(theme.SaveTheme(null));
		}

		internal static void SetCurrentAppItem(ApplicationItem appItem)
		{
			theme.UpdateCurrentAppItem(appItem);
		}

		internal static DWPadding Padding(string key, DWPadding defaultValue)
		{
			// An empty or missing value returns defaultValue without touching the cache.
			var value = theme.PickPadding(key);
			if (string.IsNullOrEmpty(value))
				return defaultValue;

			DWPadding padding;
			if (!PaddingValues.TryGetValue(value, out padding))
				PaddingValues[value] = padding = new DWPadding(value);

			return padding;
		}

		internal static int GetValueAsInt(string key, int defaultValue, ApplicationItem model = null)
		{
			return Validation.TryParsIntDefault(theme.PickValue(key, model), defaultValue);
		}

		internal static string GetValueAsString(string key, ApplicationItem model = null)
		{
			return theme.PickValue(key, model);
		}

		internal static string GetValueWithFallBack(string[] keys, ApplicationItem model = null)
		{
			return theme.PickValueWithFallBack(keys, model);
		}

		internal static string GetValueWithFallBack(string[] keys, out int index, ApplicationItem model=null)
		{
			return theme.PickValueWithFallBack(keys, out index, model);
		}

		public static string ValueFromGlobalTheme(string key)
		{
			return theme.PickValueFromGlobalTheme(key);
		}

		internal static void SetValue(string key, string value, ApplicationItem model = null)
		{
			theme.SetValue(key, value, model);
		}

		internal static DWAlignment Alignment(string key)
		{
			return SharedUtil.AlignmentFromString(theme.PickAlignment(key));
		}

		internal static int Transition(string key, ApplicationItem item)
		{
			if (!Theme.HasDesignerOptions)
				return 0;

			// An unparsable or missing transition yields -1.
			return Validation.TryParsIntDefault(theme.PickTransition(key, item), -1);
		}

		/// <summary>
		/// This returns the GuiZoom option that is selected in the designer.
		/// As not all options are available on android we need to convert some unavailable options
		/// to similar behavior.
		/// </summary>
		/// <returns></returns>
		internal static DWGuiZoomMode GuiZoomMode(ApplicationItem model = null)
		{
			// Small tablets always scale, before the designer setting is read.
			if (AppData.IsTabletSmallFormFactor)
				return DWGuiZoomMode.Scale;

			var mode = GetValueAsInt("tabletSizeMode", (int)DWGuiZoomMode.Default, model);
			// Default and ScaleWithMinWidth both map to None; any other stored number is cast to
			// the enum as is.
			if (mode == (int)DWGuiZoomMode.Default)                      //Default is a strange option not to be confused with None
				return DWGuiZoomMode.None;

			if (mode == (int)DWGuiZoomMode.ScaleWithMinWidth)			//Un-Implemented ios does not do anything
				return DWGuiZoomMode.None;

			return (DWGuiZoomMode) mode;
		}

		internal static string GetRawColorValue(string colorKey)
		{
			return theme.PickColor(colorKey, false);
		}

		internal static float GetZoom(ApplicationItem model = null)
		{
			// With no item, or an item without zoom options, the zoom is 1.
			model = model ?? AppData.CurrentItem;
			if (model == null)
				return 1;

			var zoom = model.ZoomOptions;
			if (zoom == null)
				return 1;

			// Small tablets scale to a 320-unit-wide layout whatever the zoom mode says: a width
			// of 640 gives 2.
			if (AppData.IsTabletSmallFormFactor)
			{
				return Theme.ScreenSize.Width / 320f;
			}

			if (zoom.ZoomMode == ZoomMode.None)
				return 1;

			if (zoom.ZoomMode == ZoomMode.ZoomCustom)
			{
				// A custom factor of zero is refused with an exception rather than returned.
				if (zoom.ZoomFactor == 0)
					throw new InvalidOperationException("zoom x0");

				return zoom.ZoomFactor;
			}
			if (zoom.ZoomMode == ZoomMode.FitColumns)
			{
				// Uses the height in landscape and the width otherwise: a 960-wide portrait screen
				// with 1 phone column and 2 tablet columns gives 960/320*1/2 = 1.5. This and
				// FillScreen rely on ScreenSize having been set through SetScreenSize.
				var factor = AppData.IsLandscapeOrientation ? Theme.ScreenSize.Height : Theme.ScreenSize.Width;
				return ((factor / 320f) * zoom.PhoneColumns) / zoom.TabletColumns;
			}
			else if (zoom.ZoomMode == ZoomMode.FillScreen)
			{
				return Theme.ScreenSize.Width / 320f;
			}
			return 1;
		}
	}
}
