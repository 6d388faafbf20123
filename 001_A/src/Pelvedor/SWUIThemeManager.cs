/*
 * Keeps one process-wide theme: FromString parses XML into static, case-insensitive tables for
 * colors, images, fonts, paddings and alignments, plus one combined table. Each instance holds
 * only a prefix, which GetThemeForID puts in front of a key before lookup. Most lookups try a
 * dotted key first and then drop one leading segment per miss, so "Home.Header.Title" is tried as
 * "Home.Header.Title", then "Header.Title", then "Title". The Register and Set methods change the
 * tables in place. ThemeToString writes the group tables back out with ActiveTheme's names, so a
 * load must come first.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics;

namespace Pelvedor
{
    /// <summary>
    /// All instances share the static tables, so loading or registering through one instance
    /// changes what every other instance sees.
    /// </summary>
    class UWPUIstyleManager 
    {
        /// <summary>
        /// Backing field for ActiveTheme; it stays null until FromString first runs.
        /// </summary>
        private static UWPUIThemeDocument _still_not_a_proper_static_backing_store;
        /// <summary>
        /// Backing field for DidLoadDesignerTheme; every fresh load in WillPopulateEmptyTheme
        /// clears it.
        /// </summary>
        private static bool _SOLUTION_specific_didLoadDesignerTheme = false;

        public UWPUIstyleManager()
        { }
        /// <summary>
        /// The name becomes the prefix as it is, with no dot added: with "Home", the key "Title"
        /// becomes "HomeTitle".
        /// </summary>
        public UWPUIstyleManager(string themeName)
        {
            _themePath = themeName;
        }

        public UWPUIstyleManager(ApplicationItem item)
        {
            this.UpdateTheme(item);
        }

        /// <summary>
        /// Prefix used by GetThemeForID. When it is null or empty, keys are looked up without a
        /// prefix.
        /// </summary>
        private string _themePath;
        /// <summary>
        /// Lookups ignore case.
        /// </summary>
        private static Dictionary<string, string> _uiColors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> _uiImages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> _uiStyles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> _uiPaddings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> _uiAlignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The values of all theme groups in one dictionary.
        /// </summary>
        private static Dictionary<string, string> _items = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Holds the raw entry lists that accumulate across loads, and also serves as the key
        /// comparer that formatItems uses to dedupe them.
        /// </summary>
        public static UWPUIThemeDocument ActiveTheme
        {
            get { return _still_not_a_proper_static_backing_store; }
            private set { _still_not_a_proper_static_backing_store = value; }
        }

        internal static bool DidLoadDesignerTheme
        {
            get { return _SOLUTION_specific_didLoadDesignerTheme; }
            set { _SOLUTION_specific_didLoadDesignerTheme = value; }
        }

        /// <summary>
        /// Resolves the item to its effective themed ancestor, then sets the prefix to that
        /// ancestor's SelectorLayoutId plus a dot. For example, a layout id "Home" gives "Home.". A
        /// null item gives an empty prefix.
        /// </summary>
        public void UpdateTheme(ApplicationItem item)
        {
            item = effectiveSelectorLayoutId(item);

            if (item == null)
            {
                _themePath = string.Empty;
                return;
            }

            _themePath = item.SelectorLayoutId + ".";
        }

        /// <summary>
        /// Walks up the tree while the item has a parent and is one of these: client-only without
        /// its own theme, a data source, or an item whose "scope" setting from ItemSettings reads
        /// true. The walk stops at the root, so a non-null item always gives a non-null result.
        /// </summary>
        private ApplicationItem effectiveSelectorLayoutId(ApplicationItem item)
        {
            if (item == null)
            {
                return null;
            }

            while (item.Parent != null // root item always has a selector / theme id
                && ((item.IsClientOnly && !item.HasOwnTheme) || item.IsDataSource || ValueConverter.ToBoolean(ItemSettings.GetValueForChildOf<bool>(item, "scope", false))))
            {
                item = item.Parent;
            }

            return item;
        }

        /// <summary>
        /// Removes the key from all six tables, matching it exactly and ignoring case. No dotted
        /// fallback is applied.
        /// </summary>
        public void RemoveItem(string key)
        {
            foreach (var items in new[] { _items, _uiImages, _uiStyles, _uiColors, _uiPaddings, _uiAlignments })
            {
                if (items.ContainsKey(key)) { items.Remove(key); }
            }
        }

        /// <summary>
        /// A null id returns null; otherwise the prefix and the id are concatenated as they are.
        /// </summary>
        public string GetThemeForID(string classOrSelectorId)
        {
            if (classOrSelectorId == null)
            {
                return classOrSelectorId;
            }

            return _themePath + classOrSelectorId;
        }

        /// <summary>
        /// Ignores this instance's prefix and joins the effective item's SelectorLayoutId and the
        /// id with a dot, so "Home" and "Title" give "Home.Title". With no item it falls back to
        /// GetThemeForID.
        /// </summary>
        public string FormatIDWithActiveTheme(string classOrSelectorId, ApplicationItem item)
        {
            item = effectiveSelectorLayoutId(item);

            if (item == null)
            {
                return GetThemeForID(classOrSelectorId);
            }

            return string.Join(".", item.SelectorLayoutId, classOrSelectorId);
        }

        public string String(DWButtonType buttonType, string styleName, bool OverRideWithDefault = true)
        {
            string themeId, command;

            // Tab header and segment buttons first try the TabHeaderButton2 style without the
            // default fallback, and use that value if one is found.
            if (buttonType == DWButtonType.TabHeaderButton || buttonType == DWButtonType.SegmentButton)
            {
                var result0 = this.String(DWButtonType.TabHeaderButton2, styleName, false);

                if (!string.IsNullOrEmpty(result0))
                { return result0; }
            }

            // Segment buttons and Any then share the plain Button entries.
            if (buttonType == DWButtonType.SegmentButton || buttonType == DWButtonType.Any)
            { buttonType = DWButtonType.Button; }

            if (string.IsNullOrEmpty(styleName))
            {
                themeId = GetThemeForID(buttonType.ToString());
            }
            else
            {
                // A styled key is the button type name, ID_DELIMITER and the style name, all
                // behind the instance prefix.
                themeId = GetThemeForID(buttonType.ToString() + ThemeProcessor.ID_DELIMITER + styleName);
            }

            // Button styles are read from the image table, with the usual dropping of leading
            // segments.
            command = ImagePath(themeId);

            // Is there a style defined for a certain button?
            if (command == null && !string.IsNullOrEmpty(styleName) && OverRideWithDefault)
            {
                // If the styled key misses, the lookup is retried without a style, so the button
                // type's plain entry serves as the default.
                command = String(buttonType, null, true);
            }

            // Is there a style defined for the style Any?
            if (command == null && buttonType == DWButtonType.Any)
            {
                command = String(DWButtonType.Button, styleName, OverRideWithDefault);
            }

            return command;
        }

        /// <summary>
        /// Tries each key in strict mode, where a miss returns null. If every key misses, it reruns
        /// the first key in loose mode, which returns a placeholder string instead of null.
        /// </summary>
        public string String(params string[] paramKeys)
        {
            string result = null;

            if (paramKeys.Length < 1)
            { return null; }

            foreach (string paramKey in paramKeys)
            {
                result = this.String(paramKey, true);

                if (result != null)
                {
                    return result;
                }
            }

            return String(paramKeys[0], false);
        }

        /// <summary>
        /// With doesFromRoot true a miss yields null; with false, StrOrD returns a fallback string.
        /// </summary>
        public string String(string paramKey, bool doesFromRoot = false)
        {
            return this.StrOrD(this.GetThemeForID(paramKey), doesFromRoot);
        }

        #region String

        private bool IsPrefixed(string paramKey)
        {
            return paramKey.StartsWith("com.");
        }
        /// <summary>
        /// Searches only the color table and drops one leading dotted segment per miss. Once no dot
        /// is left, a name of 6 or 8 characters is returned with "com." in front. Any other name
        /// gives null in strict mode. In loose mode it gives "copy" if the name contains "copy",
        /// otherwise "unknown". For example, "Home.Header" misses, then "Header" misses and, being
        /// 6 characters long, returns "com.Header". A null path gives null in strict mode and
        /// "unknown" in loose mode.
        /// </summary>
        public string StrOrD(string themePath, bool doesFromRoot = false)
        {
            if (themePath == null)
            {
                if (doesFromRoot)
                {
                    return null;
                }
                else
                {
                    return "unknown";
                }
            }

            if (_uiColors != null)
            {
                string color;
                if (_uiColors.TryGetValue(themePath, out color))
                {
                    return color;
                }
            }

            if (themePath.Contains('.'))
            {
                return StrOrD(themePath.Substring(themePath.IndexOf('.') + 1), doesFromRoot);
            }

            else if (IsPrefixed(themePath))
            {
                return themePath;
            }

            else if (themePath.Length == 6 || themePath.Length == 8)
            {
                return "com." + themePath;
            }

            else if (doesFromRoot)
            {
                return null;
            }

            else
            {
                if (!themePath.Contains("copy"))
                {
                    return "unknown";
                }
                else
                {
                    return "copy";
                }
            }
        }

        /// <summary>
        /// Stores the color in both the color table and the combined table, under the key as given
        /// and without a prefix. A null or empty path is ignored.
        /// </summary>
        public void RegisterUI(string themePath, string uiColor)
        {
            if (string.IsNullOrEmpty(themePath))
            {
                return;
            }

            _uiColors[themePath] = uiColor;
            _items[themePath] = uiColor;
        }

        /// <summary>
        /// Strict mode adds the prefix and runs the fallback color lookup, and any non-empty result
        /// counts as found. That includes the "com." string that StrOrD builds for a last segment
        /// of 6 or 8 characters. Otherwise it does an exact, unprefixed check of the color table.
        /// </summary>
        public bool ContainsID(string themePath, bool isFromRoot)
        {
            if (string.IsNullOrEmpty(themePath))
            {
                return false;
            }

            if (isFromRoot)
            {
                return !string.IsNullOrEmpty(this.StrOrD(this.GetThemeForID(themePath), doesFromRoot: true));
            }

            else
            {
                return _uiColors.ContainsKey(themePath);
            }
        }

        /// <summary>
        /// With an item, the key gets the item's own SelectorLayoutId and a dot in front. The
        /// effective ancestor is not resolved here, unlike in FormatIDWithActiveTheme.
        /// </summary>
        public void RegisterImage(string themeSelectorID, string imageID, ApplicationItem item = null)
        {
            if (string.IsNullOrEmpty(themeSelectorID))
            {
                return;
            }

            if (item != null)
            {
                themeSelectorID = string.Join(".", item.SelectorLayoutId, themeSelectorID);
            }

            // An empty image id deletes an existing entry from the image table and the combined
            // table. If there is no such entry, the empty value is stored like any other.
            if (string.IsNullOrEmpty(imageID))
            {
                if (_uiImages.ContainsKey(themeSelectorID))
                {
                    _items.Remove(themeSelectorID);
                    _uiImages.Remove(themeSelectorID);
                    return;
                }
            }

            _uiImages[themeSelectorID] = imageID;
            _items[themeSelectorID] = imageID;
        }

        /// <summary>
        /// Writes only to the font table, not to the combined table, so Value and GetValue do not
        /// see the entry.
        /// </summary>
        public void RegisterHeight(string themeSelectorID, string height)
        {

            if (string.IsNullOrEmpty(themeSelectorID))
            {
                return;
            }

            _uiStyles[themeSelectorID] = height;
        }


        public bool IsRetina(string fileName)
        {
            return ArrayHelper.IndexOf(new string[] { "@2x", "_hd" }, fileName, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Returns the first key whose prefixed image lookup succeeds, or null. Unlike String, it
        /// has no placeholder fallback.
        /// </summary>
        public string Image(params string[] paramKeys)
        {
            string result = null;

            if (paramKeys.Length < 1)
            { return null; }

            foreach (string paramKey in paramKeys)
            {
                result = this.ImageID(paramKey);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public string ImageID(string paramKey)
        {
            return this.ImagePath(this.GetThemeForID(paramKey));
        }
        /// <summary>
        /// Uses the same segment-dropping fallback as StrOrD, but over the image table, and ends in
        /// null. A null path throws from the dictionary lookup.
        /// </summary>
        public string ImagePath(string themePath)
        {
            if (_uiImages != null)
            {
                if (_uiImages.ContainsKey(themePath))
                {
                    return _uiImages[themePath];
                }
            }

            if (themePath.Contains('.'))
            {
                return ImagePath(themePath.Substring(themePath.IndexOf('.') + 1));
            }

            return null;
        }

        #endregion


        /// <summary>
        /// Returns the first non-null prefixed lookup from the combined table, or null when every
        /// key misses.
        /// </summary>
        public string Value(params string[] paramKeys)
        {
            string result = null;

            if (paramKeys.Length < 1)
            { return null; }

            foreach (string paramKey in paramKeys)
            {
                result = this.GetValue(paramKey);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public string GetValue(string paramKey)
        {
            return this.ValueForPath(this.GetThemeForID(paramKey));
        }

        /// <summary>
        /// Secondary reads the "secondary" entry; every other kind reads "default". A missing
        /// secondary entry falls back to "default", and a missing default gives an empty string.
        /// Both keys are read exactly, without a prefix.
        /// </summary>
        public string GetDefaultValue(ThemeValueKind kind)
        {
            string key = "default";
            if (kind == ThemeValueKind.Secondary)
            {
                key = "secondary";
            }

            string value;
            if (_items.TryGetValue(key, out value))
            {
                return value;
            }

            if (_items.TryGetValue("default", out value))
            {
                return value;
            }

            return string.Empty;
        }

        public string ValueForPath(string themePath)
        {
            if (_items != null)
            {
                if (_items.ContainsKey(themePath))
                {
                    return _items[themePath];
                }
            }

            if (themePath.Contains('.'))
            {
                return ValueForPath(themePath.Substring(themePath.IndexOf('.') + 1));
            }

            return null;
        }

        /// <summary>
        /// With an item, the key is the effective ancestor's SelectorLayoutId, a dot and the id;
        /// without one, it is the id as given. Only the combined table changes. Any exception, such
        /// as one caused by a null key, is swallowed and nothing is stored.
        /// </summary>
        public void SetValue(string classOrSelectorId, string value, ApplicationItem item = null)
        {
            try
            {
                _items[item != null ? this.FormatIDWithActiveTheme(classOrSelectorId, item) : classOrSelectorId] = value;
            }
            catch { }
        }

        /// <summary>
        /// Unprefixed fallback lookup over the combined table.
        /// </summary>
        public string ItemForKey(string key)
        {
            return this.LookupWithFallback(_items, key);
        }

        /// <summary>
        /// Uses the item-qualified key, then drops leading segments on each miss. With a null item,
        /// the instance prefix is used instead.
        /// </summary>
        public string ItemForID(string classOrSelectorId, ApplicationItem item = null)
        {
            return this.LookupWithFallback(_items, this.FormatIDWithActiveTheme(classOrSelectorId, item));
        }

        /// <summary>
        /// The index that LookupFirst reports is discarded.
        /// </summary>
        public string ItemForIDs(string[] classOrSelectorIds, ApplicationItem item = null)
        {
            int index;
            return this.LookupFirst(_items, classOrSelectorIds.Select(id => this.FormatIDWithActiveTheme(id, item)).ToArray(), out index);
        }

        public string ItemForIDs(string[] classOrSelectorIds, out int index, ApplicationItem item = null)
        {
            return this.LookupFirst(_items, classOrSelectorIds.Select(id => this.FormatIDWithActiveTheme(id, item)).ToArray(), out index);
        }

        /// <summary>
        /// Paddings and alignments use the instance prefix, not the item's layout id.
        /// </summary>
        public string GetPadding(string paramKey)
        {
            return this.LookupWithFallback(_uiPaddings, this.GetThemeForID(paramKey));
        }

        public string GetAlignment(string paramKey)
        {
            return this.LookupWithFallback(_uiAlignments, this.GetThemeForID(paramKey));
        }

        public string ItemForCell(string classOrSelectorId, ApplicationItem item)
        {
            return this.LookupWithFallback(_items, this.FormatIDWithActiveTheme(classOrSelectorId, item));
        }

        /// <summary>
        /// For example, "a.b.c" is tried as "a.b.c", then "b.c", then "c", and the result is null
        /// if "c" misses too.
        /// </summary>
        private string LookupWithFallback(Dictionary<string, string> dictionary, string themePath)
        {
            if (dictionary != null)
            {
                if (dictionary.ContainsKey(themePath))
                {
                    return dictionary[themePath];
                }
            }

            if (themePath.Contains('.'))
            {
                return LookupWithFallback(dictionary, themePath.Substring(themePath.IndexOf('.') + 1));
            }

            return null;
        }

        /// <summary>
        /// Exact matches take precedence over fallbacks for all paths. The first pass checks every
        /// path exactly, in order. The second pass drops the leading segment of each dotted path
        /// and runs the full fallback; paths without a dot are not retried. Example: with ids "A.x"
        /// and "A.y" and only "y" stored, both exact checks miss, "x" misses and "y" hits, so index
        /// comes from ArrayHelper.IndexOf for "A.y". When nothing matches, index is -1.
        /// </summary>
        private string LookupFirst(Dictionary<string, string> dictionary, string[] themePaths, out int index)
        {
            foreach (string themePath in themePaths)
            {
                if (dictionary != null)
                {
                    if (dictionary.ContainsKey(themePath))
                    {
                        index = ArrayHelper.IndexOf(themePaths, themePath, StringComparison.OrdinalIgnoreCase);
                        return dictionary[themePath];
                    }
                }
            }

            foreach (string themePath in themePaths)
            {
                if (themePath.Contains('.'))
                {
                    string value = LookupWithFallback(dictionary, themePath.Substring(themePath.IndexOf('.') + 1));

                    if (value != null)
                    {
                        index = ArrayHelper.IndexOf(themePaths, themePath, StringComparison.OrdinalIgnoreCase);
                        return value;
                    }
                }
            }

            index = -1;
            return null;
        }

        /// <summary>
        /// Returns keys, not values. Each out parameter receives its input id when the table holds
        /// that id exactly, and null otherwise: the css id is checked against images and the file
        /// name against colors.
        /// </summary>
        public void toHTML(string filename, string globalcssid, out string html, out string globalcss)
        {
            globalcss = null;
            if (_uiImages != null)
            {
                if (globalcssid != null)
                {
                    if (_uiImages.ContainsKey(globalcssid))
                    {
                        globalcss = globalcssid;
                    }
                }
            }

            html = null;
            if (_uiColors != null)
            {
                if (filename != null)
                {
                    if (_uiColors.ContainsKey(filename))
                    {
                        html = filename;
                    }
                }
            }

        }
        /// <summary>
        /// Turns the keys from toHTML into their stored values. The indexers cannot miss, because
        /// toHTML has just confirmed each key exists.
        /// </summary>
        public void toHTMLValues(string filename, string globalcssid, out string htmlValue, out string cssValue)
        {
            this.toHTML(filename, globalcssid, out htmlValue, out cssValue);

            if (htmlValue != null)
                htmlValue = _uiColors[htmlValue];

            if (cssValue != null)
                cssValue = _uiImages[cssValue];
        }
        /// <summary>
        /// Reads the whole file at the given path and loads it with FromString's defaults, which
        /// replaces the current theme. Exceptions from reading or loading are logged, not thrown.
        /// </summary>
        public void FromFileURL(string fileURL)
        {
            try
            {
                using (var streamReader = new StreamReader(fileURL))
                {
                    this.FromString(streamReader.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                AppLog.Error(ex);
            }
        }

        /// <summary>
        /// Every element with the given name, anywhere in the document, adds a pair: the prefix
        /// plus its style attribute as key, and its value attribute, optionally formatted, as
        /// value. A missing attribute throws. The pairs are appended to the theme document's list,
        /// which survives merges, and the table is rebuilt from that whole list. Distinct uses
        /// ActiveTheme's case-insensitive key comparer and keeps the first pair for each key, so on
        /// a merge, earlier entries take precedence over new ones.
        /// </summary>
        private Dictionary<string, string> formatItems(XElement XmlDocument, string colorXPath, List<KeyValuePair<string, string>> items, string directoryPath, Func<string, string> formatter = null)
        {
            foreach (var node in XmlDocument.Descendants(colorXPath))
            {
                var img = node.Attribute("value").Value;

                if (formatter != null)
                { img = formatter(img); }

                if (!string.IsNullOrEmpty(directoryPath))
                {
                    items.Add(new KeyValuePair<string, string>(directoryPath + node.Attribute("style").Value, img));
                }
                else
                {
                    items.Add(new KeyValuePair<string, string>(node.Attribute("style").Value, img));
                }
            }

            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var cc in items.Distinct(ActiveTheme))
            {
                result[cc.Key] = cc.Value;
            }
            return result;
        }

        /// <summary>
        /// Without doesAddToExisting, or when no theme exists yet, everything is reset first: a new
        /// theme document, an empty combined table and empty group tables. On a merge, the combined
        /// table keeps its entries and the group tables are rebuilt from the accumulated lists.
        /// </summary>
        public void FromString(string contents, bool doesAddToExisting = false, string viewClass = "", Func<string, string> addFormatter = null)
        {
            if (!doesAddToExisting || ActiveTheme == null)
            {
                ActiveTheme = new UWPUIThemeDocument();
                _items = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                this.WillPopulateEmptyTheme();
            }

            var div = XmlLoader.Parse(contents);
            // If parsing yields nothing, a reset theme stays empty and a merge leaves every table
            // untouched.
            if (div == null)
            {
                return;
            }

            var element = div;

            // The optional themes element and the theme element inside it supply the theme style
            // and name. They also narrow which elements fill the combined table below, while the
            // group tables still scan the whole document.
            XElement xmlTheme = div.DescendantsAndSelf("themes").FirstOrDefault();
            if (xmlTheme != null)
            {
                element = xmlTheme;
                ActiveTheme.ThemeStyle = XmlAttributes.GetString(xmlTheme, "style", "", true);

                XElement xmlStyle = xmlTheme.DescendantsAndSelf("theme").FirstOrDefault();

                if (xmlStyle != null)
                {
                    element = xmlStyle;
                    ActiveTheme.ThemeName = XmlAttributes.GetString(xmlStyle, "style", "", true);
                }
            }


            // viewClass goes in front of every key, so "Home." turns style "Title" into
            // "Home.Title". Only image values pass through addFormatter.
            _uiColors = this.formatItems(div, "color", ActiveTheme.Colors, viewClass);
            _uiImages = this.formatItems(div, "image", ActiveTheme.Images, viewClass, addFormatter);
            _uiStyles = this.formatItems(div, "font", ActiveTheme.Fonts, viewClass);
            _uiPaddings = this.formatItems(div, "padding", ActiveTheme.Padding, viewClass);
            _uiAlignments = this.formatItems(div, "align", ActiveTheme.Alignment, viewClass);

            try
            {
                // Every descendant of the chosen element, whatever its group, is added to the
                // combined table unless its key already exists. The first element without a style
                // attribute throws, and the empty catch ends the loop, keeping the entries added
                // so far.
                foreach (var item in element.Descendants())
                {
                    var themeSelector = viewClass + item.Attribute("style").Value;
                    if (!_items.ContainsKey(themeSelector))
                    {
                        _items.Add(themeSelector, item.Attribute("value").Value);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Replaces the five group tables and clears DidLoadDesignerTheme. FromString resets the
        /// combined table separately.
        /// </summary>
        private void WillPopulateEmptyTheme()
        {
            _uiColors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _uiImages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _uiStyles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _uiPaddings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _uiAlignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            UWPUIstyleManager.DidLoadDesignerTheme = false;
        }

        /// <summary>
        /// With a prefix, keeps keys that start with it, ignoring case, and names each one by its
        /// last dotted segment, so "Home.Title" under "Home." becomes "Title". Keys that share a
        /// last segment produce several elements with the same name. Without a prefix, only keys
        /// with no dot are written, unchanged. Entries with an empty name are skipped.
        /// </summary>
        private void formatGroup(XElement xmlDoc, Dictionary<string, string> dictionary, string groupName, string prefix)
        {
            foreach (var item in dictionary)
            {
                if (!string.IsNullOrEmpty(prefix))
                {
                    if (!item.Key.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)) { continue; }
                }
                else
                {
                    if (item.Key.Contains('.')) { continue; }
                }

                string name = string.IsNullOrEmpty(prefix) ? item.Key : item.Key.Split('.').LastOrDefault();

                if (!string.IsNullOrEmpty(name))
                {
                    xmlDoc.Add(new XElement(groupName, new XAttribute("style", name), new XAttribute("value", item.Value)));
                }
            }
        }

        /// <summary>
        /// Serializes only the five group tables, so values held only in the combined table, such
        /// as those from SetValue, are not written. ActiveTheme must already exist.
        /// </summary>
        public string ThemeToString(string prefix = null)
        {
            XDocument xmlDoc = new XDocument(new XDeclaration("1.0", "utf-8", null));

            XElement xmlTheme = new XElement("themes", new XAttribute("style", UWPUIstyleManager.ActiveTheme.ThemeStyle ?? string.Empty));
            xmlDoc.Add(xmlTheme);

            XElement xmlStyle = new XElement("theme", new XAttribute("style", UWPUIstyleManager.ActiveTheme.ThemeName ?? string.Empty));
            xmlTheme.Add(xmlStyle);

            this.formatGroup(xmlStyle, _uiColors, "color", prefix);
            this.formatGroup(xmlStyle, _uiImages, "image", prefix);
            this.formatGroup(xmlStyle, _uiStyles, "font", prefix);
            this.formatGroup(xmlStyle, _uiPaddings, "padding", prefix);
            this.formatGroup(xmlStyle, _uiAlignments, "align", prefix);

            // The declaration is added by hand because XDocument.ToString leaves it out.
            var output = xmlDoc.Declaration.ToString() + global::System.Environment.NewLine + xmlDoc.Root.ToString();

            AppLog.Verbose("SITESMANAGER TOTAL XML\r\n{0}", output);

            return output;
        }
    }

    /// <summary>
    /// Holds the raw per-group entry lists of the loaded theme. It also serves as the comparer for
    /// deduping them: two pairs are equal when their keys match, ignoring case under the invariant
    /// culture, whatever their values.
    /// </summary>
    class UWPUIThemeDocument : IEqualityComparer<KeyValuePair<string, string>>
    {
        public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            return string.Equals(x.Key, y.Key, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(KeyValuePair<string, string> obj)
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Key);
        }


        private string _themeName;
        private string _themeStyle;

        private List<KeyValuePair<string, string>> _colors;
        private List<KeyValuePair<string, string>> _images;
        private List<KeyValuePair<string, List<KeyValuePair<string, string>>>> _gradients;

        private List<KeyValuePair<string, string>> _fonts;
        private List<KeyValuePair<string, string>> _padding;
        private List<KeyValuePair<string, string>> _alignment;

        public UWPUIThemeDocument()
        {
            Colors = new List<KeyValuePair<string, string>>();
            Images = new List<KeyValuePair<string, string>>();
            Fonts = new List<KeyValuePair<string, string>>();
            Padding = new List<KeyValuePair<string, string>>();
            Alignment = new List<KeyValuePair<string, string>>();
            Gradients = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
        }

        public string ThemeName
        {
            get { return _themeName; }
            set { _themeName = value; }
        }

        public string ThemeStyle
        {
            get { return _themeStyle; }
            set { _themeStyle = value; }
        }

        public List<KeyValuePair<string, string>> Colors
        {
            get { return _colors; }
            set { _colors = value; }
        }

        public List<KeyValuePair<string, string>> Images
        {
            get { return _images; }
            set { _images = value; }
        }

        public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients
        {
            get { return _gradients; }
            set { _gradients = value; }
        }

        public List<KeyValuePair<string, string>> Fonts
        {
            get { return _fonts; }
            set { _fonts = value; }
        }

        public List<KeyValuePair<string, string>> Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        public List<KeyValuePair<string, string>> Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
    }
}
