/*
 * Keeps one theme per process in static, case-insensitive dictionaries of colors, images, fonts,
 * paddings, alignments and general values, all shared by every instance; instances differ only in
 * the key prefix they add to names. H, or T, which reads a file into H, parses theme XML into
 * those tables and the ActiveTheme lists, and VE writes five of the tables back out as XML. Most
 * lookups first try the full key and, when it holds a dot, retry with the leading segment removed,
 * so "scope.name" falls back to "name". Setters write into the shared tables, so a change made
 * through one instance is seen by all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using A;

namespace Pelvedor
{
	internal sealed class FOE
	{
		/// <summary>
		/// Theme being built: H replaces it unless merging, and ReadEntries appends every parsed
		/// entry to its lists.
		/// </summary>
		private static GOE activeTheme;

		private static bool didLoadDesignerTheme;

		/// <summary>
		/// H and ResetDictionaries swap in new dictionaries rather than clearing these, so a
		/// reference held across a load keeps the old contents.
		/// </summary>
		private static Dictionary<string, string> colors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> images = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> fonts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> paddings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, string> alignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// General table: H fills it from the descendants of the info element, and the color and
		/// image setters mirror their writes into it.
		/// </summary>
		private static Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Prepended by U(string) to each name; when it is null or empty, names pass through
		/// unchanged.
		/// </summary>
		private string prefix;

		public static GOE ActiveTheme
		{
			get
			{
				return FOE.activeTheme;
			}
			private set
			{
				FOE.activeTheme = value;
			}
		}

		internal static bool DidLoadDesignerTheme
		{
			get
			{
				return FOE.didLoadDesignerTheme;
			}
			set
			{
				FOE.didLoadDesignerTheme = value;
			}
		}

		public FOE()
		{
		}

		public FOE(string prefix)
		{
			this.prefix = prefix;
		}

		public FOE(FQE item)
		{
			this.N(item);
		}

		/// <summary>
		/// The prefix is the NK value of the item that ResolveScopeItem settles on, plus a dot; a
		/// null item gives an empty prefix.
		/// </summary>
		public void N(FQE item)
		{
			item = this.ResolveScopeItem(item);
			if (item == null)
			{
				this.prefix = string.Empty;
				return;
			}
			this.prefix = item.NK.ToString() + ".";
		}

		private FQE ResolveScopeItem(FQE item)
		{
			if (item == null)
			{
				return null;
			}
			// Walks up past client-only items without NK, data sources and items whose
			// "renameable" setting passes HW.H, but never above the topmost item that has no
			// parent.
			while (item.Parent != null && ((item.IsClientOnly && !item.NK) || item.IsDataSource || HW.H(BTE.I<bool>(item, "renameable", false))))
			{
				item = item.Parent;
			}
			return item;
		}

		/// <summary>
		/// Removes only this exact key from all six tables; other scoped or unscoped forms of the
		/// key stay.
		/// </summary>
		public void N(string key)
		{
			IEnumerable<Dictionary<string, string>> enumerable = new Dictionary<string, string>[]
			{
				FOE.values,
				FOE.colors,
				FOE.images,
				FOE.fonts,
				FOE.paddings,
				FOE.alignments
			};
			foreach (Dictionary<string, string> current in enumerable)
			{
				if (current.ContainsKey(key))
				{
					current.Remove(key);
				}
			}
		}

		/// <summary>
		/// A null name stays null so callers can detect it; otherwise, for example, prefix "p." and
		/// "Accent" give "p.Accent".
		/// </summary>
		public string U(string name)
		{
			string result;
			if (name == null)
			{
				result = name;
			}
			else
			{
				result = this.prefix + name;
			}
			return result;
		}

		/// <summary>
		/// Unlike U(string), this uses the scope of the given item instead of this instance's
		/// prefix, falling back to the prefix when the item resolves to null.
		/// </summary>
		public string N(string name, FQE item)
		{
			item = this.ResolveScopeItem(item);
			string result;
			if (item == null)
			{
				result = this.U(name);
			}
			else
			{
				result = string.Join(".", new object[]
				{
					item.NK,
					name
				});
			}
			return result;
		}

		/// <summary>
		/// Looks up a button image by the name of its type, optionally followed by "/" and a
		/// variant; SegmentButton and the default value are looked up as Button.
		/// </summary>
		public string N(DWButtonType buttonType, string variant, bool useFallback = true)
		{
			if (buttonType == DWButtonType.TabHeaderButton || buttonType == DWButtonType.SegmentButton)
			{
				// Tab header and segment buttons try a TabHeaderButton2 image first, without
				// fallback, so a missing variant there does not mask the regular lookup below.
				string s = this.N(DWButtonType.TabHeaderButton2, variant, false);
				if (!string.IsNullOrEmpty(s))
				{
					return s;
				}
			}
			if (buttonType == DWButtonType.SegmentButton || buttonType == default(DWButtonType))
			{
				buttonType = DWButtonType.Button;
			}
			string text;
			if (string.IsNullOrEmpty(variant))
			{
				text = this.U(buttonType.ToString());
			}
			else
			{
				text = (this.U(buttonType.ToString() + "/" + variant) ?? string.Empty);
			}
			string result = this.C(text);
			// A missing variant image falls back to the plain image for the type, so
			// "Button/Large" is tried first and then "Button".
			if (result == null && !string.IsNullOrEmpty(variant) && useFallback)
			{
				result = this.N(buttonType, null, true);
			}
			if (result == null && buttonType == default(DWButtonType))
			{
				result = this.N(DWButtonType.Button, variant, useFallback);
			}
			return result;
		}

		/// <summary>
		/// Each name is resolved with allowNull set, so an unknown name gives null and the next one
		/// is tried; if none resolves, the first name is resolved again without allowNull so that
		/// its default is returned.
		/// </summary>
		public string N(params string[] names)
		{
			string text = null;
			if (names.Length < 1)
			{
				return null;
			}
			string[] array = names;
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				text = this.N(text2, true);
				if (text != null)
				{
					return text;
				}
			}
			return this.N(names[0], false);
		}

		public string N(string name, bool allowNull = false)
		{
			return this.U(this.U(name), allowNull);
		}

		private bool HasValuePrefix(string value)
		{
			return value.StartsWith("image/");
		}

		/// <summary>
		/// Resolution order: a color entry, then the key without its leading scope segment, then a
		/// key already starting with "image/", then a 6- or 8-character key, which becomes "image/"
		/// plus the key, for example "abcdef" becomes "image/abcdef".
		/// </summary>
		public string U(string key, bool allowNull = false)
		{
			if (key == null)
			{
				if (allowNull)
				{
					return null;
				}
				return string.Empty;
			}
			if (FOE.colors != null)
			{
				string result;
				bool found = FOE.colors.TryGetValue(key, out result);
				if (found)
				{
					return result;
				}
			}
			// The recursion strips one segment per call, so "a.b.c" tries "b.c" and then "c".
			bool hasScope = key.Contains('.');
			if (hasScope)
			{
				string text = key;
				int num = key.IndexOf('.');
				string text2 = text.Substring(num + 1);
				string result = this.U(text2, allowNull);
				return result;
			}
			bool hasPrefix = this.HasValuePrefix(key);
			if (hasPrefix)
			{
				return key;
			}
			if (key.Length == 6 || key.Length == 8)
			{
				return "image/" + key;
			}
			// With allowNull the remaining cases give null; otherwise the result is empty, or
			// HRV.W(109083) when the key contains HRV.W(109064).
			if (allowNull)
			{
				return null;
			}
			if (!key.Contains(HRV.W(109064)))
			{
				return string.Empty;
			}
			return HRV.W(109083);
		}

		/// <summary>
		/// Color writes are mirrored into the general value table, so lookups through Y and
		/// FindValue see them as well.
		/// </summary>
		public void N(string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			FOE.colors[key] = value;
			FOE.values[key] = value;
		}

		/// <summary>
		/// With resolve set, the key is prefixed and fully resolved, so scope stripping and the 6-
		/// or 8-character rule count; otherwise only an exact color key counts.
		/// </summary>
		public bool aok(string key, bool resolve)
		{
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}
			if (resolve)
			{
				return !string.IsNullOrEmpty(this.U(this.U(key), true));
			}
			return FOE.colors.ContainsKey(key);
		}

		/// <summary>
		/// With an item, the key is scoped as NK.key of that item directly, without going through
		/// ResolveScopeItem.
		/// </summary>
		public void U(string key, string value, FQE item = null)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			if (item != null)
			{
				key = string.Join(".", new object[]
				{
					item.NK,
					key
				});
			}
			// An empty value removes an existing image together with its general value; for a key
			// with no image it is stored as an empty entry.
			if (string.IsNullOrEmpty(value))
			{
				if (FOE.images.ContainsKey(key))
				{
					FOE.values.Remove(key);
					FOE.images.Remove(key);
					return;
				}
			}
			FOE.images[key] = value;
			FOE.values[key] = value;
		}

		/// <summary>
		/// A call with two strings binds to this font setter rather than to the image setter,
		/// because C# prefers the overload without optional parameters.
		/// </summary>
		public void U(string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			FOE.fonts[key] = value;
		}

		/// <summary>
		/// True when SHE.I reports a non-negative position for the key among the two strings
		/// "info/" and "birthdate/".
		/// </summary>
		public bool aoj(string key)
		{
			return SHE.I(new string[]
			{
				"info/",
				"birthdate/"
			}, key, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Returns the first image found among the prefixed names, or null when none is found or
		/// the array is empty.
		/// </summary>
		public string U(params string[] names)
		{
			string text = null;
			if (names.Length < 1)
			{
				return null;
			}
			string[] array = names;
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				text = this.X(text2);
				if (text != null)
				{
					return text;
				}
			}
			return null;
		}

		public string X(string name)
		{
			return this.C(this.U(name));
		}

		public string C(string key)
		{
			if (FOE.images != null)
			{
				bool found = FOE.images.ContainsKey(key);
				if (found)
				{
					string result = FOE.images[key];
					return result;
				}
			}
			bool hasScope = key.Contains('.');
			if (hasScope)
			{
				string text = key;
				int num = key.IndexOf('.');
				string text2 = text.Substring(num + 1);
				string result = this.C(text2);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Same as the image search but reads the general value table through G and Y.
		/// </summary>
		public string X(params string[] names)
		{
			string text = null;
			if (names.Length < 1)
			{
				return null;
			}
			string[] array = names;
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				text = this.G(text2);
				if (text != null)
				{
					return text;
				}
			}
			return null;
		}

		public string G(string name)
		{
			return this.Y(this.U(name));
		}

		/// <summary>
		/// NOE.W selects the bottom bar style; a missing bottom bar entry falls back to the top
		/// header style, and then to an empty string.
		/// </summary>
		public string N(NOE position)
		{
			string key = "text/TopHeaderTextStyle";
			if (position == NOE.W)
			{
				key = "text/BottomBarTextStyle";
			}
			string value;
			string result;
			if (FOE.values.TryGetValue(key, out value))
			{
				result = value;
			}
			else
			{
				if (FOE.values.TryGetValue("text/TopHeaderTextStyle", out value))
				{
					result = value;
				}
				else
				{
					result = string.Empty;
				}
			}
			return result;
		}

		public string Y(string key)
		{
			if (FOE.values != null)
			{
				bool found = FOE.values.ContainsKey(key);
				if (found)
				{
					string result = FOE.values[key];
					return result;
				}
			}
			bool hasScope = key.Contains('.');
			if (hasScope)
			{
				string text = key;
				int num = key.IndexOf('.');
				string text2 = text.Substring(num + 1);
				string result = this.Y(text2);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Any exception, such as one caused by a null key, is swallowed, so a failed write leaves
		/// the table unchanged without notice.
		/// </summary>
		public void X(string name, string value, FQE item = null)
		{
			try
			{
				Dictionary<string, string> target = FOE.values;
				string key;
				if (item != null)
				{
					key = this.N(name, item);
				}
				else
				{
					key = name;
				}
				target[key] = value;
			}
			catch
			{
			}
		}

		public string IE(string key)
		{
			return this.FindValue(FOE.values, key);
		}

		public string U(string name, FQE item = null)
		{
			return this.FindValue(FOE.values, this.N(name, item));
		}

		/// <summary>
		/// Every name is scoped by the item before the search; the index of the match is discarded
		/// here.
		/// </summary>
		public string N(string[] names, FQE item = null)
		{
			int index;
			return this.FindValue(FOE.values, (from name in names
			select this.N(name, item)).ToArray<string>(), out index);
		}

		/// <summary>
		/// The index is the position of the matching scoped name in the array, or -1 when nothing
		/// matched.
		/// </summary>
		public string N(string[] names, out int index, FQE item = null)
		{
			return this.FindValue(FOE.values, (from name in names
			select this.N(name, item)).ToArray<string>(), out index);
		}

		public string EE(string name)
		{
			return this.FindValue(FOE.paddings, this.U(name));
		}

		public string WE(string name)
		{
			return this.FindValue(FOE.alignments, this.U(name));
		}

		public string X(string name, FQE item)
		{
			return this.FindValue(FOE.values, this.N(name, item));
		}

		/// <summary>
		/// Tries the exact key and then ever shorter keys, so "a.b.c" tries "a.b.c", then "b.c",
		/// then "c"; the result is null when none is present.
		/// </summary>
		private string FindValue(Dictionary<string, string> dictionary, string key)
		{
			if (dictionary != null)
			{
				bool found = dictionary.ContainsKey(key);
				if (found)
				{
					string result = dictionary[key];
					return result;
				}
			}
			bool hasScope = key.Contains('.');
			if (hasScope)
			{
				string text = key;
				int num = key.IndexOf('.');
				string unscopedKey = text.Substring(num + 1);
				string result = this.FindValue(dictionary, unscopedKey);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Two passes: an exact match for any key beats a stripped match for an earlier key, so for
		/// ["x.a", "b"] an entry "b" wins over an entry "a".
		/// </summary>
		private string FindValue(Dictionary<string, string> dictionary, string[] keys, out int index)
		{
			string[] array = keys;
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				if (dictionary != null)
				{
					bool found = dictionary.ContainsKey(text);
					if (found)
					{
						index = SHE.I(keys, text, StringComparison.OrdinalIgnoreCase);
						return dictionary[text];
					}
				}
			}
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				bool hasScope = text2.Contains('.');
				if (hasScope)
				{
					int num = text2.IndexOf('.');
					string text4 = text2.Substring(num + 1);
					string text5 = this.FindValue(dictionary, text4);
					if (text5 != null)
					{
						index = SHE.I(keys, text2, StringComparison.OrdinalIgnoreCase);
						return text5;
					}
				}
			}
			index = -1;
			return null;
		}

		/// <summary>
		/// Reports only which keys exist as exact entries; neither key is resolved or prefixed, and
		/// a null key counts as missing.
		/// </summary>
		public void X(string colorKey, string imageKey, out string foundColorKey, out string foundImageKey)
		{
			foundImageKey = null;
			if (FOE.images != null && imageKey != null && FOE.images.ContainsKey(imageKey))
			{
				foundImageKey = imageKey;
			}
			foundColorKey = null;
			if (FOE.colors != null && colorKey != null && FOE.colors.ContainsKey(colorKey))
			{
				foundColorKey = colorKey;
			}
		}

		/// <summary>
		/// Depends on the existence check just above, so the indexers here only run for keys known
		/// to be present.
		/// </summary>
		public void C(string colorKey, string imageKey, out string color, out string image)
		{
			this.X(colorKey, imageKey, out color, out image);
			if (color != null)
			{
				color = FOE.colors[color];
			}
			if (image != null)
			{
				image = FOE.images[image];
			}
		}

		/// <summary>
		/// Read or parse failures go to MV.X instead of propagating; a successful load replaces the
		/// whole theme because merge is false.
		/// </summary>
		public void T(string path)
		{
			try
			{
				using (StreamReader streamReader = new StreamReader(path))
				{
					this.H(streamReader.ReadToEnd(), false, "", null);
				}
			}
			catch (Exception ex)
			{
				MV.X(ex);
			}
		}

		/// <summary>
		/// Every element is expected to carry key and value attributes. New pairs are appended to
		/// the theme list, and Distinct with the GOE comparer keeps the first pair for each key, so
		/// when merging, earlier entries win over later duplicates.
		/// </summary>
		private Dictionary<string, string> ReadEntries(XElement root, string elementName, List<KeyValuePair<string, string>> entries, string keyPrefix, Func<string, string> transform = null)
		{
			using (IEnumerator<XElement> enumerator = root.Descendants(elementName).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					XElement current = enumerator.Current;
					string text = current.Attribute("value").Value;
					if (transform != null)
					{
						text = transform(text);
					}
					entries.Add(new KeyValuePair<string, string>(keyPrefix + current.Attribute("key").Value, text));
				}
			}
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, string> pair in entries.Distinct(FOE.ActiveTheme))
			{
				result[pair.Key] = pair.Value;
			}
			return result;
		}

		/// <summary>
		/// With merge set, the ActiveTheme lists keep their entries, so the rebuilt tables hold
		/// both the old and the new keys.
		/// </summary>
		public void H(string xml, bool merge = false, string keyPrefix = "", Func<string, string> imageTransform = null)
		{
			// Without merge, or with no theme yet, everything is reset.
			if (!merge || FOE.ActiveTheme == null)
			{
				FOE.ActiveTheme = new GOE();
				FOE.values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				this.ResetDictionaries();
			}
			// If IXE.I returns null, the reset above still applies and the tables stay empty.
			XElement xElement = IXE.I(xml);
			if (xElement == null)
			{
				return;
			}
			XElement xElement2 = xElement;
			// The general value scan starts from the info element inside dwtheme, else from
			// dwtheme, else from the root.
			XElement xElement3 = xElement.DescendantsAndSelf("dwtheme").FirstOrDefault<XElement>();
			if (xElement3 != null)
			{
				xElement2 = xElement3;
				FOE.ActiveTheme.ThemeStyle = KHE.Q(xElement3, "key", "", true);
				XElement xElement4 = xElement3.DescendantsAndSelf("info").FirstOrDefault<XElement>();
				if (xElement4 != null)
				{
					xElement2 = xElement4;
					FOE.ActiveTheme.ThemeName = KHE.Q(xElement4, "key", "", true);
				}
			}
			// The categories are read from the whole document, not only from the chosen scan root.
			FOE.colors = this.ReadEntries(xElement, "color", FOE.ActiveTheme.Colors, keyPrefix, null);
			FOE.images = this.ReadEntries(xElement, "image", FOE.ActiveTheme.Images, keyPrefix, imageTransform);
			FOE.fonts = this.ReadEntries(xElement, "font", FOE.ActiveTheme.Fonts, keyPrefix, null);
			FOE.paddings = this.ReadEntries(xElement, "padding", FOE.ActiveTheme.Padding, keyPrefix, null);
			FOE.alignments = this.ReadEntries(xElement, "alignment", FOE.ActiveTheme.Alignment, keyPrefix, null);
			try
			{
				// Existing keys are kept, so merged values never overwrite earlier ones; any
				// exception is swallowed and ends the scan.
				using (IEnumerator<XElement> enumerator = xElement2.Descendants().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						XElement current = enumerator.Current;
						string text = keyPrefix + current.Attribute("key").Value;
						if (!FOE.values.ContainsKey(text))
						{
							FOE.values.Add(text, current.Attribute("value").Value);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Leaves the general value table alone; H resets that table separately.
		/// </summary>
		private void ResetDictionaries()
		{
			FOE.colors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			FOE.images = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			FOE.fonts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			FOE.paddings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			FOE.alignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			FOE.DidLoadDesignerTheme = false;
		}

		/// <summary>
		/// Without a prefix, only unscoped keys are written; with a prefix, only matching keys are
		/// written, under their last dot segment, so "p.Accent" is written as "Accent".
		/// </summary>
		private void WriteEntries(XElement parent, Dictionary<string, string> entries, string elementName, string keyPrefix)
		{
			foreach (KeyValuePair<string, string> current in entries)
			{
				bool include;
				if (string.IsNullOrEmpty(keyPrefix))
				{
					string key = current.Key;
					include = !key.Contains('.');
				}
				else
				{
					string key = current.Key;
					include = key.StartsWith(keyPrefix, StringComparison.InvariantCultureIgnoreCase);
				}
				if (include)
				{
					string text;
					if (!string.IsNullOrEmpty(keyPrefix))
					{
						string key = current.Key;
						char[] separator = new char[]
						{
							'.'
						};
						text = key.Split(separator).LastOrDefault<string>();
					}
					else
					{
						text = current.Key;
					}
					string name = text;
					if (!string.IsNullOrEmpty(name))
					{
						parent.Add(new XElement(elementName, new object[]
						{
							new XAttribute("key", name),
							new XAttribute("value", current.Value)
						}));
					}
				}
			}
		}

		/// <summary>
		/// The general value table and the gradients are not written, so a round trip through H
		/// keeps only the five categories.
		/// </summary>
		public string VE(string keyPrefix = null)
		{
			XDocument xDocument = new XDocument(new XDeclaration("1.0", "utf-8", null), new object[0]);
			XElement xElement = new XElement("dwtheme", new object[]
			{
				new XAttribute("key", FOE.ActiveTheme.ThemeStyle)
			});
			xDocument.Add(xElement);
			XElement xElement2 = new XElement("info", new object[]
			{
				new XAttribute("key", FOE.ActiveTheme.ThemeName)
			});
			xElement.Add(xElement2);
			this.WriteEntries(xElement2, FOE.colors, "color", keyPrefix);
			this.WriteEntries(xElement2, FOE.images, "image", keyPrefix);
			this.WriteEntries(xElement2, FOE.fonts, "font", keyPrefix);
			this.WriteEntries(xElement2, FOE.paddings, "padding", keyPrefix);
			this.WriteEntries(xElement2, FOE.alignments, "alignment", keyPrefix);
			// The declaration and the root are joined with a newline and logged through MV.Y
			// before being returned.
			string text = xDocument.Declaration + global::System.Environment.NewLine + xDocument.Root;
			MV.Y("KVO", new object[]
			{
				text
			});
			return text;
		}
	}
}
