/*
 * Holds five small types used by the surrounding program: a lookup that packs one to four string
 * keys into an array for a supplied resolver, a theme store, a controller factory, a command
 * library that forwards to navigation, and an update request fixed at construction. The theme
 * store keeps colors, images, fonts, paddings, alignments and general values in static
 * dictionaries shared by all instances, while each instance carries only a key prefix taken from a
 * scope item. Load fills those dictionaries from XML and records entries on the static
 * ActiveTheme, and SaveTheme writes the five typed dictionaries back out. The Get, Find and
 * Resolve methods read them with a fallback that drops leading dotted segments. The controller
 * factory lets a controller type replace the item through a static method before instantiation,
 * and falls back to a default type when creation fails.
 */
using MitaDex;
namespace A {
	using System;
	using System.Reflection;
	using System.IO;
	using System.Xml.Linq;
	using System.Linq;
	using System.Collections.Generic;

	/// <summary>
	/// Each indexer copies its keys, in order, into a new array and returns whatever the resolver
	/// gives for it. Nothing is cached, so repeated reads call the resolver again. Indexing needs a
	/// non-null resolver, since Resolve calls it directly.
	/// </summary>
	internal sealed class KeyedLookup<TValue> {
		private Func<string[], TValue> resolver;

		public KeyedLookup(Func<string[], TValue> resolver = null) {
			this.resolver = resolver;
		}

		private TValue Resolve(params string[] keys) {
			return this.resolver(keys);
		}

		public TValue this[string key] {
			get {
				TValue value = Resolve(new string[] {
					key
				});
				return value;
			}
		}

		public TValue this[string key1, string key2] {
			get {
				TValue value = this.Resolve(new string[] { key1, key2 });
				return value;
			}
		}

		public TValue this[string key1, string key2, string key3] {
			get {
				TValue value = this.Resolve(new string[] {
					key1, key2, key3
				});
				return value;
			}
		}

		public TValue this[string key1, string key2, string key3, string key4] {
			get {
				TValue value = this.Resolve(new string[] { key1, key2, key3, key4 });
				return value;
			}
		}
	}

	/// <summary>
	/// All dictionaries are static and compare keys ignoring case, so a key set through one
	/// instance is visible through every other. Instances differ only in prefix, which AddPrefix
	/// prepends. A null or empty prefix, from the default constructor or from a missing scope item,
	/// leaves keys as given.
	/// </summary>
	internal sealed class ThemeResources {
		private string prefix;

		/// <summary>
		/// Load replaces this on a non-merging load or when it is still null. ReadEntries appends
		/// to its lists and uses it as the Distinct comparer, and SaveTheme reads its names, so it
		/// must be set before saving.
		/// </summary>
		private static TZT activeTheme;

		/// <summary>
		/// ResetDictionaries clears this on each non-merging Load; otherwise it changes only
		/// through the internal setter.
		/// </summary>
		private static bool didLoadDesignerTheme;

		private static Dictionary<string, string> colors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> images = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> fonts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> paddings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> alignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// SetColor and SetImage mirror into this store, and Load fills it from the style or theme
		/// element's descendants, so it can also hold color and image entries.
		/// </summary>
		private static Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public ThemeResources() {
		}

		public ThemeResources(string prefix) {
			this.prefix = prefix;
		}

		public ThemeResources(XGT item) {
			this.SetPrefix(item);
		}

		public static TZT ActiveTheme {
			get {
				return activeTheme;
			}

			private set {
				activeTheme = value;
			}
		}

		internal static bool DidLoadDesignerTheme {
			get {
				return didLoadDesignerTheme;
			}

			set {
				didLoadDesignerTheme = value;
			}
		}

		/// <summary>
		/// The prefix is the scope item's DP as text followed by '.'. Keys read through this
		/// instance therefore try the scoped form first and, through the dotted fallback in the
		/// Resolve methods, the bare key second.
		/// </summary>
		public void SetPrefix(XGT item) {
			item = FindScopeItem(item);
			if (item == null) {
				this.prefix = string.Empty;
				return;
			}
			this.prefix = string.Concat(item.DP.ToString(), '.');
		}

		/// <summary>
		/// Climbs to the parent while the current item is client-only with DP false, is a data
		/// source, or Global.DBBool reports true for the value THT.G reads from it. It stops at the
		/// first item failing all three, or at the root, which is returned even if it matches.
		/// </summary>
		private XGT FindScopeItem(XGT item) {
			if (item == null) {
				return null;
			}
			while (item.Parent != null && ((item.IsClientOnly && !item.DP) || item.IsDataSource || Global.DBBool(THT.G<bool>(item, BWU.J(159379), false)))) {
				item = item.Parent;
			}
			return item;
		}

		/// <summary>
		/// Removes the exact key, ignoring case, from all six dictionaries. No prefix is added and
		/// dotted forms of the key are left in place.
		/// </summary>
		public void Remove(string key) {
			Dictionary<string, string>[] dictionaries = new Dictionary<string, string>[] { values, colors, images, fonts, paddings, alignments };
			int count = dictionaries.Length;
			int index = 0;
			while (index < count) {
				Dictionary<string, string> dictionary = dictionaries[index];
				if (dictionary.ContainsKey(key)) {
					dictionary.Remove(key);
				}
				index++;
			}
		}

		public string AddPrefix(string key) {
			if (key == null) {
				return key;
			}
			return this.prefix + key;
		}

		/// <summary>
		/// With a scope item, the result is DP and key joined by the separator from BWU.J(87698),
		/// instead of this instance's prefix. Without one, it falls back to AddPrefix. SetImage
		/// builds the same form from its item directly, without climbing to a scope.
		/// </summary>
		public string GetScopedKey(string key, XGT item) {
			item = FindScopeItem(item);
			if (item == null) {
				return this.AddPrefix(key);
			}
			string scopedKey = string.Join(BWU.J(87698), new object[] {
				item.DP,
				key
			});
			return scopedKey;
		}

		/// <summary>
		/// Tab header and segment buttons first try TabHeaderButton2 with no variant fallback;
		/// segment types then resolve as Button. The key is the prefixed type name, plus a
		/// separator and the variant when one is given. Example: SegmentButton with variant v tries
		/// TabHeaderButton2 plus v, then Button plus v, then plain Button because useFallback is
		/// set.
		/// </summary>
		public string GetButtonImage(Pelvedor.DWButtonType buttonType, string variant, bool useFallback = true) {
			if (buttonType == Pelvedor.DWButtonType.TabHeaderButton || buttonType == Pelvedor.DWButtonType.SegmentButton) {
				string tabImage = this.GetButtonImage(Pelvedor.DWButtonType.TabHeaderButton2, variant, false);
				if (!string.IsNullOrEmpty(tabImage)) {
					return tabImage;
				}
			}
			if (buttonType == Pelvedor.DWButtonType.SegmentButton || buttonType == Pelvedor.DWButtonType.SegmentButton2) {
				buttonType = Pelvedor.DWButtonType.Button;
			}
			string key;
			if (string.IsNullOrEmpty(variant)) {
				key = this.AddPrefix(buttonType.ToString());
			} else {
				key = this.AddPrefix(buttonType.ToString() + BWU.J(134239) + variant ?? string.Empty);
			}
			string image = ResolveImage(key);
			if (image == null) {
				if (!string.IsNullOrEmpty(variant)) {
					if (useFallback) {
						image = this.GetButtonImage(buttonType, null, true);
					}
				}
			}
			if (image == null && buttonType == Pelvedor.DWButtonType.SegmentButton2) {
				image = this.GetButtonImage(Pelvedor.DWButtonType.Button, variant, useFallback);
			}
			return image;
		}

		/// <summary>
		/// Returns the first key that resolves with nullIfMissing set, which includes bare six- or
		/// eight-character keys turned into literals. If none resolve, it resolves keys[0] again
		/// without nullIfMissing, so the result is a default color string instead of null. An empty
		/// array returns null.
		/// </summary>
		public string GetFirstColor(params string[] keys) {
			string color = null;
			if (keys.Length < 1) {
				return null;
			}
			foreach (string key in keys) {
				color = this.GetColor(key, true);
				if (color != null) {
					return color;
				}
			}
			return this.GetColor(keys[0], false);
		}

		public string GetColor(string key, bool nullIfMissing = false) {
			return this.ResolveColor(this.AddPrefix(key), nullIfMissing);
		}

		/// <summary>
		/// Tests for the marker that ResolveColor also prepends to six- and eight-character keys. A
		/// key that already carries it is returned as the color itself.
		/// </summary>
		private bool HasLiteralPrefix(string value) {
			return value.StartsWith(BWU.J(82810));
		}

		/// <summary>
		/// Order: an exact match in colors, then a retry without the leading dotted segment, then
		/// treatment as a literal. Example: 'Panel.FF0000' misses, retries as 'FF0000', misses
		/// again, and comes back with the marker prepended because it has six characters. Only
		/// after all of these fail does nullIfMissing apply; otherwise one of two default strings
		/// is returned, chosen by whether the key contains BWU.J(264496).
		/// </summary>
		public string ResolveColor(string key, bool nullIfMissing = false) {
			if (key == null) {
				if (nullIfMissing) {
					return null;
				}
				return BWU.J(217163);
			}
			if (colors != null) {
				string color;
				bool found = colors.TryGetValue(key, out color);
				if (found) {
					return color;
				}
			}
			if (key.Contains('.')) {
				return this.ResolveColor(key.Substring(key.IndexOf('.') + 1), nullIfMissing);
			}
			if (HasLiteralPrefix(key)) {
				return key;
			}
			// Length alone decides here; the characters themselves are not checked.
			if (key.Length == 6 || key.Length == 8) {
				return BWU.J(82810) + key;
			}
			if (nullIfMissing) {
				return null;
			}
			if (!key.Contains(BWU.J(264496))) {
				return BWU.J(217163);
			}
			return BWU.J(264515);
		}

		/// <summary>
		/// Writes the raw key, without this instance's prefix, to both colors and values. An empty
		/// key is ignored, but a null value is stored.
		/// </summary>
		public void SetColor(string key, string value) {
			if (string.IsNullOrEmpty(key)) {
				return;
			}
			colors[key] = value;
			values[key] = value;
		}

		/// <summary>
		/// With resolve set, the prefixed key goes through ResolveColor, so the dotted fallback and
		/// six- or eight-character literals count as present. Without it, only an exact raw key in
		/// colors counts.
		/// </summary>
		public bool HasColor(string key, bool resolve) {
			if (string.IsNullOrEmpty(key)) {
				return false;
			}
			if (resolve) {
				return !string.IsNullOrEmpty(this.ResolveColor(this.AddPrefix(key), true));
			}
			return colors.ContainsKey(key);
		}

		/// <summary>
		/// An empty value deletes the key from images and values when images holds it; when images
		/// lacks it, the empty value is stored in both instead. Scoping uses item.DP directly
		/// rather than FindScopeItem.
		/// </summary>
		public void SetImage(string key, string value, XGT item = null) {
			if (string.IsNullOrEmpty(key)) {
				return;
			}
			if (item != null) {
				string scopedKey = string.Join(BWU.J(87698), new object[] {
					item.DP,
					key
				});
				key = scopedKey;
			}
			if (string.IsNullOrEmpty(value)) {
				if (images.ContainsKey(key)) {
					values.Remove(key);
					images.Remove(key);
					return;
				}
			}
			images[key] = value;
			values[key] = value;
		}

		/// <summary>
		/// Only fonts is updated; unlike SetColor and SetImage, nothing goes into values.
		/// </summary>
		public void SetFont(string key, string value) {
			if (string.IsNullOrEmpty(key)) {
				return;
			}
			fonts[key] = value;
		}

		/// <summary>
		/// Compares the key against two fixed names through XHT.G; a result of zero or more counts
		/// as a match.
		/// </summary>
		public bool MatchesKnownKey(string key) {
			string[] knownKeys = new string[] {
				BWU.J(84737),
				BWU.J(264534)
			};
			return XHT.G(knownKeys, key, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Unlike GetFirstColor, there is no default: the result is null when no key resolves.
		/// </summary>
		public string GetFirstImage(params string[] keys) {
			string image = null;
			if (keys.Length < 1) {
				return null;
			}
			foreach (string key in keys) {
				image = this.GetImage(key);
				if (image != null) {
					return image;
				}
			}
			return null;
		}

		public string GetImage(string key) {
			return this.ResolveImage(this.AddPrefix(key));
		}

		/// <summary>
		/// Example: 'A.B.icon' tries 'A.B.icon', then 'B.icon', then 'icon'. A key without a dot
		/// that misses gives null, and a null key throws from ContainsKey.
		/// </summary>
		public string ResolveImage(string key) {
			if (images != null) {
				bool found = images.ContainsKey(key);
				if (found) {
					string image = images[key];
					return image;
				}
			}
			if (key.Contains('.')) {
				return this.ResolveImage(key.Substring(key.IndexOf('.') + 1));
			}
			return null;
		}

		public string GetFirstValue(params string[] keys) {
			string value = null;
			if (keys.Length < 1) {
				return null;
			}
			foreach (string key in keys) {
				value = this.GetValue(key);
				if (value != null) {
					return value;
				}
			}
			return null;
		}

		public string GetValue(string key) {
			return this.ResolveValue(this.AddPrefix(key));
		}

		/// <summary>
		/// Reads values directly, with no prefix or dotted fallback. It tries the view-specific key
		/// for VWT.J, otherwise the general key, then the general key again, and finally returns an
		/// empty string rather than null.
		/// </summary>
		public string GetViewValue(VWT viewType) {
			string key = BWU.J(82996);
			if (viewType == VWT.J) {
				key = BWU.J(264555);
			}
			string value;
			if (values.TryGetValue(key, out value)) {
				return value;
			}
			if (values.TryGetValue(BWU.J(82996), out value)) {
				return value;
			}
			return string.Empty;
		}

		public string ResolveValue(string key) {
			if (values != null) {
				bool found = values.ContainsKey(key);
				if (found) {
					string value = values[key];
					return value;
				}
			}
			if (key.Contains('.')) {
				return this.ResolveValue(key.Substring(key.IndexOf('.') + 1));
			}
			return null;
		}

		/// <summary>
		/// A scoped key is used only when an item is given; GetScopedKey then falls back to this
		/// instance's prefix if no scope item is found. Without an item, the key is stored raw. Any
		/// exception, for example a null key with no item, is swallowed and nothing is stored.
		/// </summary>
		public void SetValue(string key, string value, XGT item = null) {
			try {
				if (item != null) {
					values[this.GetScopedKey(key, item)] = value;
					return;
				}
				values[key] = value;
			} catch {
			}
		}

		/// <summary>
		/// Looks up the raw key with suffix fallback but no prefix. FindScopedValue and
		/// FindItemValue apply GetScopedKey first and otherwise behave the same.
		/// </summary>
		public string FindValue(string key) {
			return this.Lookup(values, key);
		}

		public string FindScopedValue(string key, XGT item = null) {
			return this.Lookup(values, this.GetScopedKey(key, item));
		}

		public string FindFirstScopedValue(string[] keys, XGT item = null) {
			int index;
			return this.Lookup(values, (from key in keys select this.GetScopedKey(key, item)).ToArray<string>(), out index);
		}

		/// <summary>
		/// index is what XHT.G reports for the matched key, or -1 when nothing matched.
		/// </summary>
		public string FindFirstScopedValue(string[] keys, out int index, XGT item = null) {
			return this.Lookup(values, (from key in keys select this.GetScopedKey(key, item)).ToArray<string>(), out index);
		}

		/// <summary>
		/// Padding and alignment entries are filled by Load and removed by Remove or
		/// ResetDictionaries.
		/// </summary>
		public string FindPadding(string key) {
			return this.Lookup(paddings, this.AddPrefix(key));
		}

		public string FindAlignment(string key) {
			return this.Lookup(alignments, this.AddPrefix(key));
		}

		public string FindItemValue(string key, XGT item) {
			return this.Lookup(values, this.GetScopedKey(key, item));
		}

		/// <summary>
		/// Tries an exact match first, then strips through the first '.' and retries. It returns
		/// null once no dot remains.
		/// </summary>
		private string Lookup(Dictionary<string, string> dictionary, string key) {
			if (dictionary != null) {
				bool found = dictionary.ContainsKey(key);
				if (found) {
					string value = dictionary[key];
					return value;
				}
			}
			if (key.Contains('.')) {
				return this.Lookup(dictionary, key.Substring(key.IndexOf('.') + 1));
			}
			return null;
		}

		/// <summary>
		/// Every key is tried exactly, in order, before any suffix fallback, so a later exact match
		/// beats an earlier key's suffix match. Example: for keys 'x.a' and 'b', with both 'a' and
		/// 'b' stored, b's value is returned.
		/// </summary>
		private string Lookup(Dictionary<string, string> dictionary, string[] keys, out int index) {
			foreach (string key in keys) {
				if (dictionary != null && dictionary.ContainsKey(key)) {
					index = XHT.G(keys, key, StringComparison.OrdinalIgnoreCase);
					return dictionary[key];
				}
			}
			foreach (string key in keys) {
				if (key.Contains('.')) {
					string value = this.Lookup(dictionary, key.Substring(key.IndexOf('.') + 1));
					if (value != null) {
						index = XHT.G(keys, key, StringComparison.OrdinalIgnoreCase);
						return value;
					}
				}
			}
			index = -1;
			return null;
		}

		/// <summary>
		/// Checks exact, unprefixed keys only. Each out key is the given key if present and null
		/// otherwise, with no dotted fallback.
		/// </summary>
		public void FindKeys(string colorKey, string imageKey, out string foundColorKey, out string foundImageKey) {
			foundImageKey = null;
			if (images != null) {
				if (imageKey != null) {
					if (images.ContainsKey(imageKey)) {
						foundImageKey = imageKey;
					}
				}
			}
			foundColorKey = null;
			if (colors != null) {
				if (colorKey != null) {
					if (colors.ContainsKey(colorKey)) {
						foundColorKey = colorKey;
					}
				}
			}
		}

		/// <summary>
		/// Reads values through the keys FindKeys confirmed, so a missing key gives null rather
		/// than a default color.
		/// </summary>
		public void GetColorAndImage(string colorKey, string imageKey, out string color, out string image) {
			this.FindKeys(colorKey, imageKey, out color, out image);
			if (color != null) {
				color = colors[color];
			}
			if (image != null) {
				image = images[image];
			}
		}

		/// <summary>
		/// Reads the whole file and runs a full, non-merging Load with no prefix. Any failure is
		/// passed to PET.V instead of propagating, and by then the dictionaries may already have
		/// been reset.
		/// </summary>
		public void LoadFromFile(string path) {
			try {
				using (StreamReader reader = new StreamReader(path)) {
					this.Load(reader.ReadToEnd(), false, "", null);
				}
			} catch (Exception exception) {
				PET.V(exception);
			}
		}

		/// <summary>
		/// Appends each matching element's pair, prefixed name and optionally transformed value, to
		/// the theme's list. It then rebuilds a dictionary from the whole list after Distinct,
		/// using ActiveTheme as comparer. Because the list persists on the theme, a merging Load
		/// rebuilds from old and new entries together. Among surviving pairs, a later key equal
		/// ignoring case overwrites an earlier one. An element lacking either attribute throws.
		/// </summary>
		private Dictionary<string, string> ReadEntries(XElement root, string elementName, List<KeyValuePair<string, string>> entries, string prefix, Func<string, string> transform = null) {
			foreach (XElement element in root.Descendants(elementName)) {
				string value = element.Attribute(BWU.J(86453)).Value;
				if (transform != null) {
					value = transform(value);
				}
				entries.Add(new KeyValuePair<string, string>(prefix + element.Attribute(BWU.J(159161)).Value, value));
			}
			IEnumerable<KeyValuePair<string, string>> distinctEntries = entries.Distinct(ThemeResources.ActiveTheme);
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, string> entry in distinctEntries) {
				result[entry.Key] = entry.Value;
			}
			return result;
		}

		/// <summary>
		/// Without merge, or with no theme yet, everything is reset and a new ActiveTheme created.
		/// With merge, the typed dictionaries are rebuilt from the theme's accumulated lists, and
		/// values keeps its existing keys. Typed entries come from the whole document; values come
		/// from the theme element if found, else the style element, else the root.
		/// </summary>
		public void Load(string xml, bool merge = false, string prefix = "", Func<string, string> transformImage = null) {
			if (!merge || ThemeResources.ActiveTheme == null) {
				ThemeResources.ActiveTheme = new TZT();
				values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				this.ResetDictionaries();
			}
			// A null root returns after the reset, so a non-merging Load of such input leaves the
			// store empty.
			XElement root = HVT.G(xml);
			if (root == null) {
				return;
			}
			XElement valuesRoot = root;
			XElement styleElement = root.DescendantsAndSelf(BWU.J(264576)).FirstOrDefault<XElement>();
			if (styleElement != null) {
				valuesRoot = styleElement;
				ThemeResources.ActiveTheme.ThemeStyle = Pelvedor.XmlHelper.GetAttributeValue(styleElement, BWU.J(159161), "", true);
				XElement themeElement = styleElement.DescendantsAndSelf(BWU.J(243822)).FirstOrDefault<XElement>();
				if (themeElement != null) {
					valuesRoot = themeElement;
					ThemeResources.ActiveTheme.ThemeName = Pelvedor.XmlHelper.GetAttributeValue(themeElement, BWU.J(159161), "", true);
				}
			}
			colors = this.ReadEntries(root, BWU.J(85243), ThemeResources.ActiveTheme.Colors, prefix);
			images = this.ReadEntries(root, BWU.J(243794), ThemeResources.ActiveTheme.Images, prefix, transformImage);
			fonts = this.ReadEntries(root, BWU.J(264587), ThemeResources.ActiveTheme.Fonts, prefix);
			paddings = this.ReadEntries(root, BWU.J(264596), ThemeResources.ActiveTheme.Padding, prefix);
			alignments = this.ReadEntries(root, BWU.J(264611), ThemeResources.ActiveTheme.Alignment, prefix);
			try {
				// Each descendant becomes a value and the first occurrence of a key wins, so on
				// merge the existing values are kept. An element without the attributes throws,
				// which silently ends the loop with the entries added so far.
				foreach (XElement element in valuesRoot.Descendants()) {
					string key = prefix + element.Attribute(BWU.J(159161)).Value;
					if (!values.ContainsKey(key)) {
						values.Add(key, element.Attribute(BWU.J(86453)).Value);
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Leaves values and ActiveTheme alone; Load replaces those itself before calling this.
		/// </summary>
		private void ResetDictionaries() {
			colors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			images = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			fonts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			paddings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			alignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			ThemeResources.DidLoadDesignerTheme = false;
		}

		/// <summary>
		/// Without a prefix, only keys containing no '.' are written. With one, keys starting with
		/// it, ignoring case, are written under their last dotted segment. Example: prefix 'Main.'
		/// turns 'Main.Header' into 'Header'; a key ending in '.' gives an empty name and is
		/// skipped.
		/// </summary>
		private void WriteEntries(XElement parent, Dictionary<string, string> entries, string elementName, string prefix) {
			foreach (KeyValuePair<string, string> entry in entries) {
				if ((string.IsNullOrEmpty(prefix) && !entry.Key.Contains('.')) || (!string.IsNullOrEmpty(prefix) && entry.Key.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))) {
					string name = !string.IsNullOrEmpty(prefix) ? entry.Key.Split(new char[] { '.' }).LastOrDefault<string>() : entry.Key;
					if (!string.IsNullOrEmpty(name)) {
						parent.Add(new XElement(elementName, new object[] {
							new XAttribute(BWU.J(159161), name),
							new XAttribute(BWU.J(86453), entry.Value)
						}));
					}
				}
			}
		}

		/// <summary>
		/// Writes the style and theme elements from ActiveTheme, then the five typed dictionaries;
		/// the values dictionary is not saved. The returned text is the declaration, a newline and
		/// the root, and the same text is passed to PET.JJ.
		/// </summary>
		public string SaveTheme(string prefix = null) {
			XDocument document = new XDocument(new XDeclaration(BWU.J(264630), BWU.J(117703), null));
			XElement styleElement = new XElement(BWU.J(264576), new XAttribute(BWU.J(159161), ThemeResources.ActiveTheme.ThemeStyle));
			document.Add(styleElement);
			XElement themeElement = new XElement(BWU.J(243822), new XAttribute(BWU.J(159161), ThemeResources.ActiveTheme.ThemeName));
			styleElement.Add(themeElement);
			this.WriteEntries(themeElement, colors, BWU.J(85243), prefix);
			this.WriteEntries(themeElement, images, BWU.J(243794), prefix);
			this.WriteEntries(themeElement, fonts, BWU.J(264587), prefix);
			this.WriteEntries(themeElement, paddings, BWU.J(264596), prefix);
			this.WriteEntries(themeElement, alignments, BWU.J(264611), prefix);
			string xml = document.Declaration.ToString() + Environment.NewLine + document.Root.ToString();
			PET.JJ(BWU.J(264637), new object[] { xml });
			return xml;
		}
	}

	/// <summary>
	/// DefaultType must yield an instance castable to TController, since each fallback path casts
	/// Activator's result directly.
	/// </summary>
	internal sealed class ControllerFactory<TController> where TController : new() {
		public Type DefaultType;

		public ControllerFactory(Type defaultType) {
			this.DefaultType = defaultType;
		}

		/// <summary>
		/// With no item or no controller type, the default type is used. Otherwise a static method
		/// found by name on the controller type may return a replacement item, which reaches the
		/// caller through ref. A lock whose ch_ is true swaps in a type looked up by a fixed GUID.
		/// If creation throws, the error is logged and DefaultType is used, and an LH controller
		/// receives the final item.
		/// </summary>
		public TController Create(ref XGT item) {
			if (item == null || null == item.ControllerType) {
				object instance = Activator.CreateInstance(this.DefaultType);
				return (TController)instance;
			}
			try {
				// Failure to find or invoke this method is logged and ignored, leaving item
				// unchanged.
				MethodInfo customize = EIT.Q(item.ControllerType, BWU.J(95059), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (customize != null) {
					object customized = customize.Invoke(null, new object[] {
						item
					});
					if (customized is XGT) {
						item = customized as XGT;
					}
				}
			} catch (Exception exception) {
				PET.V(exception);
			}
			Type controllerType = item.ControllerType;
			if (item.ContentLock != null) {
				if (item.ContentLock.ch_) {
					controllerType = EIT.Q(Guid.Parse(BWU.J(264670)));
				}
			}
			TController controller = default (TController);
			try {
				controller = EIT.ct_.TJ<TController>(controllerType, true);
			} catch (TypeLoadException) {
				PET.V(BWU.J(264743), new object[0]);
				controller = (TController)Activator.CreateInstance(this.DefaultType);
			} catch (Exception exception) {
				PET.V(BWU.J(264774), new object[] {
					item.Widget,
					controllerType.FullName,
					item.ParentID,
					exception
				});
				controller = (TController)Activator.CreateInstance(this.DefaultType);
			}
			// Casting through object lets the generic value be tested with as; controllers that
			// are not LH are returned untouched.
			LH host = (object)controller as LH;
			if (host != null) {
				host.ApplicationItem = item;
			}
			return controller;
		}
	}

	/// <summary>
	/// The exposure level covers non-public as well as public members. The three internal XJ
	/// overloads only forward to UIManager.NavigateTo.
	/// </summary>
	internal sealed class SystemCommandLibrary : Pelvedor.ICommandMethodLibrary {
		public SystemCommandLibrary() {
		}

		public Pelvedor.ExposureLevel LevelOfExposure {
			get {
				return Pelvedor.ExposureLevel.PublicAndNonPublic;
			}
		}

		public string Name {
			get {
				return BWU.J(264980);
			}
		}

		public void Initialize() {
		}

		[GOJ]
		internal void XJ(string target) {
			Pelvedor.UIManager.NavigateTo(target);
		}

		[GOJ]
		internal void XJ(Guid id) {
			Pelvedor.UIManager.NavigateTo(id, true, false);
		}

		[GOJ]
		internal void XJ(Guid id, bool flag) {
			Pelvedor.UIManager.NavigateTo(id, flag, false);
		}
	}

	/// <summary>
	/// Values are fixed at construction because the setters are private; the one-argument
	/// constructor leaves both flags false.
	/// </summary>
	internal sealed class UpdateRequest {
		private string drawingNumber;

		private bool forceFullUpdate;

		private bool shouldAutoRestart;

		public UpdateRequest(string drawingNumber)
			: this(drawingNumber, false, false) {
		}

		public UpdateRequest(string drawingNumber, bool forceFullUpdate, bool shouldAutoRestart) {
			this.DrawingNumber = drawingNumber;
			this.ForceFullUpdate = forceFullUpdate;
			this.ShouldAutoRestart = shouldAutoRestart;
		}

		internal string DrawingNumber {
			get {
				return this.drawingNumber;
			}

			private set {
				this.drawingNumber = value;
			}
		}

		internal bool ForceFullUpdate {
			get {
				return this.forceFullUpdate;
			}

			private set {
				this.forceFullUpdate = value;
			}
		}

		internal bool ShouldAutoRestart {
			get {
				return this.shouldAutoRestart;
			}

			private set {
				this.shouldAutoRestart = value;
			}
		}
	}
}
