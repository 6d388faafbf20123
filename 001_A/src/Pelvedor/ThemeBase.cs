/*
 * Holds one process-wide theme as case-insensitive string maps and answers lookups against it.
 * There are maps for colors, images, fonts, padding and alignment, plus one for all values. Every
 * instance shares the maps and only carries a key prefix, normally an application item's ServerId
 * plus a dot. Lookups try the prefixed key first, then strip leading dot segments until a match or
 * a dotless key remains, so item-specific entries override global ones. Load fills the maps from
 * theme XML, fresh or appended, and SaveTheme writes the five category maps back as Style/Theme
 * XML.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Android.Graphics;
using System.Linq;
using MitaDex;

namespace Pelvedor
{
	internal class ThemeBase
	{
		/// <summary>
		/// SaveTheme reads its names and the XML loaders use it as list owner and comparer, so a
		/// Load must have set it first.
		/// </summary>
		public static ThemeInfo ActiveTheme { get; private set; }
		/// <summary>
		/// Keys compare case-insensitively.
		/// </summary>
		static Dictionary<string, string> colors = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> images = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> fonts = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> padding = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> alignment = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Holds every Name/Value pair under the theme element plus values from SetColor, SetImage,
		/// SetFont and SetValue; font and generic value lookups read only this map.
		/// </summary>
		static Dictionary<string, string> allItems = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		internal static bool DidLoadDesignerTheme { get; set; }
		/// <summary>
		/// Prepended by FullKey. It is null after the parameterless constructor, which string
		/// concatenation treats as empty, and empty when UpdateCurrentAppItem finds no item.
		/// </summary>
		string CurrentItemKey;

		public ThemeBase ()
		{
		}

		public ThemeBase (string prefix)
		{
			CurrentItemKey = prefix;
		}

		public ThemeBase (ApplicationItem context)
		{
			UpdateCurrentAppItem (context);
		}

		public void UpdateCurrentAppItem (ApplicationItem item)
		{
			item = ThemeItem (item);
			if (item == null) {
				CurrentItemKey = string.Empty;
			} else {
				CurrentItemKey = item.ServerId.ToString () + ".";
			}
		}

		/// <summary>
		/// Walks up while the item is client-only and not templated, is a data source, or has a
		/// true UseParentTheming argument, stopping at an item without a parent; null stays null.
		/// </summary>
		private ApplicationItem ThemeItem (ApplicationItem item)
		{
			while (item != null && item.Parent != null && ((item.IsClientOnly && !item.IsTemplated) || item.IsDataSource || Global.DBBool (item.GetArgument ("UseParentTheming", false)))) {
				item = item.Parent;
			}
			return item;
		}

		public void RemoveValue (string key)
		{
			foreach (var dic in new [] { allItems, colors, images, fonts, padding, alignment }) {
				if (dic.ContainsKey (key)) {
					dic.Remove (key);
				}
			}
		}

		/// <summary>
		/// Null passes through unchanged; for example prefix "42." and key "Tint" give "42.Tint".
		/// </summary>
		public string FullKey (string key)
		{
			if (key == null) {
				return key;
			}

			return CurrentItemKey + key;
		}

		/// <summary>
		/// The prefix comes from the item's theming owner rather than this instance; with no such
		/// item it falls back to the instance prefix.
		/// </summary>
		public string FullKeyForItem (string key, ApplicationItem item)
		{
			item = ThemeItem (item);
			if (item == null) {
				return FullKey (key);
			}

			return string.Join (".", item.ServerId, key);
		}


		// Public interface
		public string PickButtonImage (DWButtonType type, string selectedState, bool fallBackToDefault = true)
		{
			// If TabHeaderButton..  check for specific TabHeaderButton2 theme definition to override..
			if (type == DWButtonType.TabHeaderButton || type == DWButtonType.SegmentButton) {
				// Tab header and segment buttons try a TabHeaderButton2 image first, with no
				// stateless fallback. So SegmentButton with state Selected tries
				// TabHeaderButton2_Selected, then Button_Selected, then Button.
				var p = PickButtonImage (DWButtonType.TabHeaderButton2, selectedState, false);
				if (!string.IsNullOrEmpty (p)) {
					return p;
				}
			}

			if (type == DWButtonType.SegmentButton || type == DWButtonType.Unknown) {
				type = DWButtonType.Button;
			}

			// The key is the button type name, plus an underscore and the state when one is given.
			string fallbackKey;
			if (string.IsNullOrEmpty (selectedState)) {
				fallbackKey = FullKey (type.ToString ());
			} else {
				fallbackKey = FullKey (type.ToString () + "_" + selectedState);
			}
			var thing = PickImageRecursive (fallbackKey);
			// A missing state-specific image falls back to the plain type image when
			// fallBackToDefault allows it.
			if (thing == null && !string.IsNullOrEmpty (selectedState) && fallBackToDefault) {
				thing = PickButtonImage (type, null);
			}
			if (thing == null && type == DWButtonType.Unknown) {
				thing = PickButtonImage (DWButtonType.Button, selectedState, fallBackToDefault);
			}
			return thing;
		}

		/// <summary>
		/// Tries each key in order as nullable. If none resolves, the first key is looked up again
		/// non-nullably, so the caller gets a non-null color instead of null. An empty array
		/// returns null.
		/// </summary>
		public string PickColor (params string [] keys)
		{
			string color = null;
			if (keys.Length < 1) {
				return null;
			}

			foreach (var key in keys) {
				color = PickColor (key, true);
				if (color != null) {
					return color;
				}
			}

			return PickColor (keys [0]);
		}

		public string PickColor (string key, bool nullable = false)
		{
			return PickColorRecursive (FullKey (key), nullable);
		}

		bool IsColor (string value)
		{
			return value.StartsWith ("#");
		}

		/// <summary>
		/// A miss strips the first dot segment and retries, e.g. "42.Tint" then "Tint". A dotless
		/// miss is read as a literal: a value starting with '#' is returned as is, and any 6- or
		/// 8-character key gets '#' prepended, so "FF0000" yields "#FF0000".
		/// </summary>
		public string PickColorRecursive (string key, bool nullable = false)
		{
			if (key == null) {
				if (nullable) {
					return null;
				}
				return "#00000000";
			}
			string valueFromTheme;
			if (colors != null && colors.TryGetValue (key, out valueFromTheme)) {
				return valueFromTheme;
			}
			// foo.bar => bar
			if (key.Contains ('.')) {
				return PickColorRecursive (key.Substring (key.IndexOf ('.') + 1), nullable);
			}
			if (IsColor (key)) {
				return key;
			}
			if (key.Length == 6) {
				return "#" + key;
			}
			if (key.Length == 8) {
				return "#" + key;
			}
			// Without nullable, misses end in fully transparent ARGB colors: white for keys
			// containing "ackground", black otherwise.
			if (nullable) {
				return null;
			}

			if (key.Contains ("ackground")) {
				return "#00FFFFFF";
			}
			return "#00000000";
		}

		/// <summary>
		/// The key is stored exactly as given in both colors and allItems, without the instance
		/// prefix; pass a prefixed key to scope a color to an item.
		/// </summary>
		public void SetColor (string key, string value)
		{
			if (string.IsNullOrEmpty (key)) {
				return;
			}
			colors [key] = value;
			allItems [key] = value;
		}

		/// <summary>
		/// With useFullKey the recursive lookup is used, so a matching global key, or a key that
		/// reads as a literal color, counts as present; otherwise only an exact colors entry does.
		/// </summary>
		public bool HasColor (string key, bool useFullKey)
		{
			if (string.IsNullOrEmpty (key)) {
				return false;
			}
			if (useFullKey) {
				return !string.IsNullOrEmpty (PickColorRecursive (FullKey (key), true));
			} else {
				return colors.ContainsKey (key);
			}
		}

		/// <summary>
		/// An item scopes the key by its own ServerId, without walking up to its theming owner. An
		/// empty image removes an existing entry from images and allItems, but for a key not yet
		/// present it is stored as the value.
		/// </summary>
		public void SetImage (string key, string image, ApplicationItem item = null)
		{
			if (string.IsNullOrEmpty (key)) {
				return;
			}
			if (item != null) {
				key = string.Join (".", item.ServerId, key);
			}
			if (string.IsNullOrEmpty (image) && images.ContainsKey (key)) {
				allItems.Remove (key);
				images.Remove (key);
			} else {
				images [key] = image;
				allItems [key] = image;
			}
		}

		public void SetFont (string key, string value)
		{
			if (string.IsNullOrEmpty (key)) {
				return;
			}
			// Also written to allItems, which PickFont reads.
			fonts [key] = value;
			allItems [key] = value;
		}

		public bool IsFontProperty (string key)
		{
			return new [] { "default", "headerfont" }.IndexOf (key, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Returns the value for the first key that resolves, or null; unlike PickColor there is no
		/// non-null default.
		/// </summary>
		public string PickImage (params string [] keys)
		{
			string image = null;
			if (keys.Length < 1) {
				return null;
			}

			foreach (var key in keys) {
				image = PickImage (key);
				if (image != null) {
					return image;
				}
			}

			return null;
		}

		public string PickImage (string key)
		{
			return PickImageRecursive (FullKey (key));
		}

		public string PickImageRecursive (string key)
		{
			if (images != null && images.ContainsKey (key)) {
				return images [key];
			}
			// foo.bar => bar
			if (key.Contains ('.')) {
				return PickImageRecursive (key.Substring (key.IndexOf ('.') + 1));
			}

			return null;
		}

		public string PickFont (params string [] keys)
		{
			string value = null;
			if (keys.Length < 1) {
				return null;
			}

			foreach (var key in keys) {
				value = PickFont (key);
				if (value != null) {
					return value;
				}
			}

			return null;
		}

		public string PickFont (string key)
		{
			return PickFontRecursive (FullKey (key));
		}

		/// <summary>
		/// Reads allItems by the bare names, with no prefix or dot-stripping. Header tries
		/// HeaderFont then Default, other types try Default only, and a miss gives an empty string
		/// rather than null.
		/// </summary>
		public string PickFont (ThemeFontType type)
		{
			const string defaultKey = "Default";
			const string headerKey = "HeaderFont";

			var keyToPick = defaultKey;

			if (type == ThemeFontType.Header) {
				keyToPick = headerKey;
			}
			string result;
			if (allItems.TryGetValue (keyToPick, out result)) {
				return result;
			}
			if (allItems.TryGetValue (defaultKey, out result)) {
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Searches allItems, not fonts, so any Name/Value pair from the theme element or from
		/// SetValue can answer a font lookup.
		/// </summary>
		public string PickFontRecursive (string key)
		{
			if (allItems != null && allItems.ContainsKey (key)) {
				return allItems [key];
			}
			// foo.bar => bar
			if (key.Contains ('.')) {
				return PickFontRecursive (key.Substring (key.IndexOf ('.') + 1));
			}
			return null;
		}

		/// <summary>
		/// Without an item the key is stored unprefixed; with one it is scoped through
		/// FullKeyForItem. Any exception is swallowed.
		/// </summary>
		public void SetValue (string key, string value, ApplicationItem item = null)
		{
			try {
			allItems [item == null ? key : FullKeyForItem (key, item)] = value;
			} catch { }
		}

		/// <summary>
		/// No prefix is added, but the key's own dot segments are still stripped on a miss.
		/// </summary>
		public string PickValueFromGlobalTheme (string key)
		{
			return PickValueRecursivly (allItems, key);
		}

		public string PickValue (string key, ApplicationItem item = null)
		{
			return PickValueRecursivly (allItems, FullKeyForItem (key, item));
		}

		public string PickValueWithFallBack (string [] keys, ApplicationItem item = null)
		{
			int unused;
			return PickValueWithFallBackRecursivly (allItems, keys.Select (i => FullKeyForItem (i, item)).ToArray (), out unused);
		}

		public string PickValueWithFallBack (string [] keys, out int index, ApplicationItem item = null)
		{
			return PickValueWithFallBackRecursivly (allItems, keys.Select (i => FullKeyForItem (i, item)).ToArray (), out index);
		}

		public string PickPadding (string key)
		{
			return PickValueRecursivly (padding, FullKey (key));
		}

		public string PickAlignment (string key)
		{
			return PickValueRecursivly (alignment, FullKey (key));
		}

		public string PickTransition (string key, ApplicationItem item)
		{
			return PickValueRecursivly (allItems, FullKeyForItem (key, item));
		}

		private string PickValueRecursivly (Dictionary<string, string> items, string key)
		{
			if (items != null && items.ContainsKey (key)) {
				return items [key];
			}
			// foo.bar => bar
			if (key.Contains ('.')) {
				return PickValueRecursivly (items, key.Substring (key.IndexOf ('.') + 1));
			}

			return null;
		}

		/// <summary>
		/// Checks every key exactly before stripping any, so an exact match on a later key beats a
		/// stripped match on an earlier one. For example, keys "42.A" and "42.B" with allItems
		/// holding "A" and "42.B" return the "42.B" value with index 1. The index is -1 when
		/// nothing matched.
		/// </summary>
		private string PickValueWithFallBackRecursivly (Dictionary<string, string> items, string [] keys, out int foundIndex)
		{
			foreach (var key in keys) {
				if (items != null && items.ContainsKey (key)) {
					foundIndex = keys.IndexOf (key, StringComparison.OrdinalIgnoreCase);
					return items [key];
				}
			}
			foreach (var key in keys) {
				// foo.bar => bar
				if (key.Contains ('.')) {
					var value = PickValueRecursivly (items, key.Substring (key.IndexOf ('.') + 1));
					if (value != null) {
						foundIndex = keys.IndexOf (key, StringComparison.OrdinalIgnoreCase);
						return value;
					}
				}
			}
			foundIndex = -1;
			return null;
		}

		/// <summary>
		/// Outputs the keys themselves, not values, and only for exact entries: no prefix is added
		/// and no dots are stripped, and a missing or null key leaves its output null.
		/// </summary>
		public void PickExactPairKey (string colorkey, string imagekey, out string color, out string image)
		{
			image = null;
			if ((images != null) && (imagekey != null && images.ContainsKey (imagekey))) {
				image = imagekey;
			}

			color = null;
			if ((colors != null) && (colorkey != null && colors.ContainsKey (colorkey))) {
				color = colorkey;
			}
		}

		public void PickExactPair (string colorkey, string imagekey, out string color, out string image)
		{
			PickExactPairKey (colorkey, imagekey, out color, out image);

			if (color != null) {
				color = colors [color];
			}

			if (image != null) {
				image = images [image];
			}
		}

		// Loading and saving
		public virtual void LoadFromFile (string path)
		{
			// Read and parse errors are logged and not rethrown.
			try {
				using (var r = new System.IO.StreamReader (path)) {
					var theme = r.ReadToEnd ();
					Load (theme);
				}
			} catch (Exception e) {
				Log.Error (e);
			}
		}

		/// <summary>
		/// Appends each prefixed pair to the given ActiveTheme list, so appended loads accumulate
		/// there. It then rebuilds the whole map from that list, keeping the first entry per key
		/// ignoring case, so an appended load cannot override a key that is already loaded.
		/// Elements are searched under the whole document, and Convert is applied to values before
		/// they are stored.
		/// </summary>
		private Dictionary<string, string> AddItemsFromXmlAndMakeDictionary (XElement rootElement, string nodeName, List<KeyValuePair<string, string>> currentItems, string prefix, Func<string, string> Convert = null)
		{
			foreach (var node in rootElement.Descendants (nodeName)) {
				string value = node.Attribute ("Value").Value;
				if (Convert != null) {
					value = Convert (value);
				}
				currentItems.Add (new KeyValuePair<string, string> (prefix + node.Attribute ("Name").Value, value));
			}
			var result = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			foreach (var x in currentItems.Distinct (ActiveTheme)) {
				if (!result.ContainsKey (x.Key))
					result.Add (x.Key, x.Value);
			}
			return result;
		}

		public virtual void Load (string xml, bool append = false, string prefix = "", Func<string, string> ConvertImages = null)
		{
			// Read in XML
			if (!append || ActiveTheme == null) {
				// A fresh load, or an append with nothing loaded yet, resets the theme, every map
				// and DidLoadDesignerTheme.
				ActiveTheme = new ThemeInfo ();
				allItems = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
				Clear ();
			}
			var root = XmlParser.Parse (xml);
			if (root == null) {
				// Unparsable XML returns here; after a fresh load the maps stay empty.
				return;
			}
			XElement themeRoot = root;

			// Find Names
			var style = root.DescendantsAndSelf ("Style").FirstOrDefault ();
			// The first Style element, and the first Theme inside it, narrow the root used for
			// allItems and supply the names SaveTheme writes back.
			if (style != null) {
				themeRoot = style;
				ActiveTheme.ThemeStyle = style.GetAttributeValue ("Name", "", true);
				var theme = style.DescendantsAndSelf ("Theme").FirstOrDefault ();
				if (theme != null) {
					themeRoot = theme;
					ActiveTheme.ThemeName = theme.GetAttributeValue ("Name", "", true);
				}
			}
			// Parse all known attributes
			colors = AddItemsFromXmlAndMakeDictionary (root, "Color", ActiveTheme.Colors, prefix);
			images = AddItemsFromXmlAndMakeDictionary (root, "Image", ActiveTheme.Images, prefix, ConvertImages);
			fonts = AddItemsFromXmlAndMakeDictionary (root, "Font", ActiveTheme.Fonts, prefix);
			padding = AddItemsFromXmlAndMakeDictionary (root, "Padding", ActiveTheme.Padding, prefix);
			alignment = AddItemsFromXmlAndMakeDictionary (root, "Alignment", ActiveTheme.Alignment, prefix);
			// Store everything in dictionary

			try {
				// Only elements under the narrowed root that carry both Name and Value enter
				// allItems, and an existing key keeps its value; errors are swallowed.
				foreach (var node in themeRoot.Descendants ()) {
					if (node.Attribute ("Name") == null || node.Attribute ("Value") == null) {
						continue;
					}
					var key = prefix + node.Attribute ("Name").Value;
					if (!allItems.ContainsKey (key)) {
						allItems.Add (key, node.Attribute ("Value").Value);
					}
				}
			} catch { }
		}
		private void Clear ()
		{
			colors = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			images = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			fonts = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			padding = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			alignment = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			DidLoadDesignerTheme = false;
		}

		/// <summary>
		/// With no prefix, only dotless (global) keys are written, under their own name. With a
		/// prefix, only keys starting with it (compared case-sensitively) are written, under their
		/// last dot segment, so prefix "42." turns "42.Tint" into Name "Tint".
		/// </summary>
		private void SavePropertiesInXml (XElement appendNode, Dictionary<string, string> list, string settingName, string prefix)
		{
			foreach (var item in list) {
				if (string.IsNullOrEmpty (prefix) ? !item.Key.Contains ('.') : item.Key.StartsWith (prefix, StringComparison.Ordinal)) {
					var name = string.IsNullOrEmpty (prefix) ? item.Key : item.Key.Split ('.').LastOrDefault ();
					if (!string.IsNullOrEmpty (name)) {
						appendNode.Add (
							new XElement (settingName,
								new XAttribute ("Name", name),
								new XAttribute ("Value", item.Value)
							)
						);
					}
				}
			}
		}

		/// <summary>
		/// Writes only the five category maps, not allItems or gradients, and reads ActiveTheme, so
		/// a Load must come first.
		/// </summary>
		public string SaveTheme (string prefix = null)
		{
			var xml = new XDocument (new XDeclaration ("1.0", "utf-8", null));
			var style = new XElement ("Style", new XAttribute ("Name", ActiveTheme.ThemeStyle ?? string.Empty));
			xml.Add (style);
			var theme = new XElement ("Theme", new XAttribute ("Name", ActiveTheme.ThemeName ?? string.Empty));
			style.Add (theme);
			SavePropertiesInXml (theme, colors, "Color", prefix);
			SavePropertiesInXml (theme, images, "Image", prefix);
			SavePropertiesInXml (theme, fonts, "Font", prefix);
			SavePropertiesInXml (theme, padding, "Padding", prefix);
			SavePropertiesInXml (theme, alignment, "Alignment", prefix);

			// XDocument's own string form leaves out the declaration, so the declaration is joined
			// to the root by hand.
			var savedXml = xml.Declaration + System.Environment.NewLine + xml.Root;
			Log.Trace ("write theme:\n{0}", savedXml);
			return savedXml;
		}
	}

	/// <summary>
	/// Keeps the raw loaded pairs per category in load order, duplicates included, plus the style
	/// and theme names. It also serves as the comparer for Distinct, treating pairs whose keys
	/// match ignoring case as equal.
	/// </summary>
	internal class ThemeInfo : IEqualityComparer<KeyValuePair<string, string>>
	{
		public bool Equals (KeyValuePair<string, string> x, KeyValuePair<string, string> y)
		{
			return string.Equals (x.Key, y.Key, StringComparison.OrdinalIgnoreCase);
		}

		public int GetHashCode (KeyValuePair<string, string> obj)
		{
			return obj.Key.GetHashCode ();
		}

		#region Constructors and Destructors

		public ThemeInfo ()
		{
			this.Colors = new List<KeyValuePair<string, string>> ();
			this.Images = new List<KeyValuePair<string, string>> ();
			this.Fonts = new List<KeyValuePair<string, string>> ();
			this.Padding = new List<KeyValuePair<string, string>> ();
			this.Alignment = new List<KeyValuePair<string, string>> ();
			this.Gradients = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>> ();
		}

		#endregion

		#region Public Properties

		public string ThemeName { get; set; }

		public string ThemeStyle { get; set; }

		public List<KeyValuePair<string, string>> Colors { get; set; }

		public List<KeyValuePair<string, string>> Images { get; set; }

		public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients { get; set; }

		public List<KeyValuePair<string, string>> Fonts { get; set; }

		public List<KeyValuePair<string, string>> Padding { get; set; }

		public List<KeyValuePair<string, string>> Alignment { get; set; }

		#endregion
	}
}
