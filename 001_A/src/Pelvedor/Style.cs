using System;
using Android.Content;
using Android.Graphics;
using Pelvedor.Components.Animation.Transition;

namespace Pelvedor
{
	/// <summary>
	/// The theme as seen from one application item: the same look-ups as the global Theme, but keys
	/// are first tried with the item's prefix ("&lt;ServerId&gt;.&lt;name&gt;") and then fall back to the
	/// global value (ThemeBase). A style for no item (new Style(null)) reads the global theme.
	/// </summary>
	internal class Style
	{
		private ApplicationItem item;
		private readonly ThemeBase theme;
		private readonly StringLookup<Color> colors;
		private readonly StringLookup<string> images;
		private readonly StringLookup<string> fonts;

		public Style(ApplicationItem item)
		{
			this.item = item;
			theme = new ThemeBase(item);
			colors = new StringLookup<Color>(keys => ColorUtil.FromHex(theme.PickColor(keys)));
			images = new StringLookup<string>(keys => theme.PickImage(keys));
			fonts = new StringLookup<string>(keys => theme.PickFont(keys));
		}

		/// <summary>
		/// A style over theme values loaded under a key prefix (e.g. "DesignerTheme."), for the item
		/// with the server id (0: none); keys missing there fall back to the global values.
		/// </summary>
		public Style(int serverId, string prefix)
		{
			theme = new ThemeBase((serverId != 0 ? serverId + "." : string.Empty) + prefix);
			colors = new StringLookup<Color>(keys => ColorUtil.FromHex(theme.PickColor(keys)));
			images = new StringLookup<string>(keys => theme.PickImage(keys));
			fonts = new StringLookup<string>(keys => theme.PickFont(keys));
		}

		#region Finding the style of a screen

		/// <summary>
		/// The style of the screen that a view lives in: the application item of the context's
		/// activity when it has one, else that of the current item, else the global style.
		/// </summary>
		internal static Style FetchByContext(Context context)
		{
			var owner = context as ISupportsApplicationItem;
			if (owner != null && owner.ApplicationItem != null)
				return owner.ApplicationItem.Style;

			var current = AppData.CurrentItem;
			if (current != null)
				return current.Style;

			return new Style(null);
		}

		// Names other versions of the screens use for FetchByContext.
		internal static Style Get(Context context) { return FetchByContext(context); }
		internal static Style Of(Context context) { return FetchByContext(context); }
		internal static Style G(Context context) { return FetchByContext(context); }
		internal static Style Create(Context context) { return FetchByContext(context); }
		internal static Style ForContext(Context context) { return FetchByContext(context); }
		internal static Style GetInstance(Context context) { return FetchByContext(context); }
		internal static Style FromContextOrInvariant(Context context) { return FetchByContext(context); }

		/// <summary>
		/// A style for no item, reading the global theme; a new one each time, like new Style(null).
		/// </summary>
		internal static Style Default
		{
			get { return new Style(null); }
		}

		internal static Style FallbackStyle
		{
			get { return Default; }
		}

		/// <summary>
		/// Points the look-ups at another item, e.g. after the item's theme was replaced.
		/// </summary>
		internal void SetAppItem(ApplicationItem appItem)
		{
			item = appItem;
			theme.UpdateCurrentAppItem(appItem);
		}

		#endregion

		#region Colours

		internal StringLookup<Color> Colors
		{
			get { return colors; }
		}

		internal StringLookup<Color> C
		{
			get { return colors; }
		}

		internal Color this[string key]
		{
			get { return colors[key]; }
		}

		internal Color TitleColor
		{
			get { return colors["HeaderTextColor"]; }
		}

		internal Color SubTitleColor
		{
			get { return colors["ThirdTextColor"]; }
		}

		internal Color BodyColor
		{
			get { return colors["TextColor"]; }
		}

		internal Color SubscriptColor
		{
			get { return colors["ThirdTextColor"]; }
		}

		internal Color LinkColor
		{
			get { return colors["ThirdTextColor"]; }
		}

		internal Color IconColor
		{
			get { return colors["IconColor", "HeaderTextColor"]; }
		}

		internal Color TextEntryColor
		{
			get { return colors["TextEntryColor"]; }
		}

		internal Color BackgroundColor
		{
			get { return colors["BackgroundColor"]; }
		}

		/// <summary>
		/// With inherit, a value set for this item, a parent theme or globally counts; without, only a
		/// value set for exactly this item.
		/// </summary>
		internal bool HasColor(string key, bool inherit = true)
		{
			if (inherit)
				return theme.HasColor(key, true);

			return !string.IsNullOrEmpty(key) && theme.HasColor(theme.FullKey(key), false);
		}

		internal bool ContainsKey(string key, bool inherit = true)
		{
			return HasColor(key, inherit);
		}

		internal Color ColorWithFallback(string key, Color fallback)
		{
			if (HasColor(key))
				return colors[key];

			return fallback;
		}

		internal Color GetColor(string key, Color fallback)
		{
			return ColorWithFallback(key, fallback);
		}

		/// <summary>
		/// The colour as written in the theme (e.g. "#FF336699"), before it is parsed.
		/// </summary>
		internal string GetRawColorValue(string key)
		{
			return theme.PickColor(key);
		}

		internal DWStateListDrawable GetColoredIcon(int drawable, Color colorPressed, Color colorDefault)
		{
			return ImageHandler.GetColoredIcon(this, drawable, colorPressed, colorDefault);
		}

		#endregion

		#region Images, fonts, values

		internal StringLookup<string> Images
		{
			get { return images; }
		}

		internal bool HasCustomButton(DWButtonType type, string selectedState = null)
		{
			if (!Theme.HasDesignerOptions)
				return false;

			return theme.PickButtonImage(type, selectedState) != null;
		}

		internal string GetCustomButtonImage(DWButtonType type, string selectedState = null)
		{
			return theme.PickButtonImage(type, selectedState, true);
		}

		/// <summary>
		/// Like Theme.GetFont: only fonts registered in Theme.CustomFontList are loaded; any other name
		/// gives null, so the caller keeps the system font.
		/// </summary>
		internal Typeface GetFont(string font = "Default")
		{
			var name = fonts[font];
			if (string.IsNullOrEmpty(name) || !Theme.CustomFontList.ContainsKey(name))
				return null;

			try
			{
				return Typeface.CreateFromAsset(Application.MainContext.Assets, "fonts/" + Theme.CustomFontList[name].Regular);
			}
			catch (Exception e)
			{
				Log.Error("Couldn't load font '{0}' {1}", name, e.ToString());
				return null;
			}
		}

		internal string GetValueAsString(string key)
		{
			return theme.PickValue(key, item);
		}

		internal int GetValueAsInt(string key, int defaultValue)
		{
			return Validation.TryParsIntDefault(theme.PickValue(key, item), defaultValue);
		}

		internal string GetValueWithFallBack(string[] keys)
		{
			return theme.PickValueWithFallBack(keys, item);
		}

		// index: which of the keys gave the value.
		internal string GetValueWithFallBack(string[] keys, out int index)
		{
			return theme.PickValueWithFallBack(keys, out index, item);
		}

		/// <summary>
		/// Set on the item's style by the screen that hosts it (e.g. the action bar's height), and read
		/// by the content to keep clear of it.
		/// </summary>
		internal int ContentTopMargin { get; set; }

		internal bool SimpleBackgroundStyling
		{
			get { return item != null && item.GetSimpleBackgroundStyling(); }
		}

		#endregion

		#region The global theme's helpers, for screens that hold their style as "Theme"

		internal bool HasGlobalParallax
		{
			get { return Theme.HasGlobalParallax; }
		}

		internal int ConvertDimension(int value)
		{
			return Theme.ConvertDimension(value);
		}

		internal int ConvertDimension(float value)
		{
			return Theme.ConvertDimension(value);
		}

		internal float ConvertFontSize(float size, bool useExactSize = false)
		{
			return Theme.ConvertFontSize(size, useExactSize);
		}

		internal float ConvertToDip(float value)
		{
			return Theme.ConvertToDip(value);
		}

		internal TransitionEffect DetailTransition(ApplicationItem transitionItem = null, string key = "DetailPageNavigation")
		{
			return Theme.DetailTransition(transitionItem ?? item, key);
		}

		#endregion
	}
}
