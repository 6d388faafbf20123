/*
 * Holds the active theme in static, case-insensitive dictionaries that every instance shares, and
 * resolves widget theme IDs against them. LoadThemeFromXmlString fills one dictionary each for
 * colors, images, fonts, padding and alignment, plus a combined dictionary of every id/value
 * element. StyleToOpml writes the five typed dictionaries back out as XML. An instance carries
 * only a widget prefix, which is an item key plus a dot, and lookups put it in front of an ID. On
 * a miss, many lookups drop the text up to the first dot and retry, so a widget-specific value
 * falls back to the general one.
 */
using System;
using System.Collections.Generic;
using Pelvedor;
using System.Xml.Linq;
using Pelvedor.StaticResources;

using System.Linq;

namespace Pelvedor
{

	internal sealed class WebThemeSupport
	{
		/// <summary>
		/// Colors from the last load, also written by AddOrUpdateStringValue; read by
		/// TryGetLanguageTag and GetFirstThemeValues.
		/// </summary>
		private static Dictionary<string, string> s_stringsById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Images from the last load, maintained by AddOrUpdateImageValue; read by the
		/// single-string GetStringForActiveTheme overload.
		/// </summary>
		private static Dictionary<string, string> s_imagesById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Fonts from the last load; AddOrUpdateLocalizedLabel also writes here and nowhere else.
		/// </summary>
		private static Dictionary<string, string> s_fontsById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, string> s_paddingById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, string> s_alignmentById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Case-insensitive.
		/// </summary>
		private static Dictionary<string, string> s_nullStringsById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Either empty or an item key plus a dot. The parameterless constructor leaves it null,
		/// which string concatenation treats as empty, so IDs then pass through unqualified.
		/// </summary>
		private string WidgetIdPrefix;

		/// <summary>
		/// Null until the first load; StyleToOpml and ParseListIntoDictionary read it, so a theme
		/// must be loaded before either runs.
		/// </summary>
		public static ThemeEntity ActiveTheme { get; private set; }

		/// <summary>
		/// Within this class it is only ever cleared, by ResetThemeValues.
		/// </summary>
		internal static bool DidLoadDesignerTheme { get; set; }

		public WebThemeSupport ()
		{
			
		}

		public WebThemeSupport (string prefix)
		{
			WidgetIdPrefix = prefix;
		}

		public WebThemeSupport (ApplicationItem item)
		{
			SetWidgetIdPrefixBasedOnItem (item);
		}

		/// <summary>
		/// A null item, or one whose walk up the tree ends at null, gives an empty prefix rather
		/// than a null one.
		/// </summary>
		public void SetWidgetIdPrefixBasedOnItem (ApplicationItem item)
		{
			item = GetThemeSource (item);

			if (item == null)
				WidgetIdPrefix = String.Empty;
			else
				WidgetIdPrefix = item.Key.ToString () + '.';
		}

		/// <summary>
		/// Climbs to the parent while the current item has one and is client-only with the negated
		/// Key test holding, is a data source, or has the hidden attribute parsed as true. It stops
		/// at the root even if the root matches those tests.
		/// </summary>
		private ApplicationItem GetThemeSource (ApplicationItem item)
		{
			if (item == null)
				return null;
			
			while (item.Parent != null &&
				((item.IsClientOnly && !item.Key) || item.IsDataSource || Util.GetBoolValueFromString(EvaluationBase.ValueOfAttribute(item, CommonConstants.AttributeKey_Hidden), false)))
			{
				item = item.Parent;
			}

			return item;
		}

		/// <summary>
		/// Removes only the exact ID from all six dictionaries; no dotted fallback is applied here.
		/// </summary>
		public void RemoveThemeValue(string id)
		{
			Dictionary<string, string>[] dics = new Dictionary<string, string>[]{s_alignmentById, s_nullStringsById, s_stringsById, s_imagesById, s_fontsById, s_paddingById};

			foreach(Dictionary<string, string> dic in dics)
			{
				if (dic.ContainsKey (id)) {
					dic.Remove (id);
				}
			}
						
		}

		public string QualifyIDWithWidgetPrefix (string wID)
		{
			if (wID == null)
				return wID;

			return WidgetIdPrefix + wID;
		}

		/// <summary>
		/// Uses the given item's theme source key instead of the instance prefix. For example, key
		/// K and "Title" give "K.Title". If item is null or resolves to null, the instance prefix
		/// is used.
		/// </summary>
		public string QualifyIDWithWidgetPrefix (string wID, ApplicationItem item)
		{
			item = GetThemeSource (item);

			if (item == null)
				return QualifyIDWithWidgetPrefix (wID);

			return string.Join (".", item.Key, wID);
		}

		/// <summary>
		/// Tab header and segment buttons first try TabHeaderButton2 without the default-style
		/// retry, and return it if it is non-empty. Segment and None then map to Button.
		/// </summary>
		public string GetStringForActiveThemeButton (DWButtonType buttonType, string buttonStyle, bool checkDefaultStyle = true)
		{
			string result = null;

			if (buttonType == DWButtonType.TabHeaderButton || buttonType == DWButtonType.SegmentButton) {
				result = GetStringForActiveThemeButton (DWButtonType.TabHeaderButton2, buttonStyle, false);

				if (!String.IsNullOrEmpty (result))
					return result;
			}


			if (buttonType == DWButtonType.SegmentButton || buttonType == DWButtonType.None) {
				buttonType = DWButtonType.Button;
			}


			string buttonTypeString;

			if (string.IsNullOrEmpty (buttonStyle)) {
				// The ID is the button type name, or "Type-style" when a style is given, qualified
				// with the instance prefix.
				buttonTypeString = QualifyIDWithWidgetPrefix(buttonType.ToString ());
			} else {
				buttonTypeString = QualifyIDWithWidgetPrefix(buttonType.ToString () + '-' + buttonStyle ?? string.Empty);
			}


			// With one argument this binds to the GetStringForActiveTheme(string) overload, so the
			// qualified ID is searched in the image dictionary. With prefix "K.", the search tries
			// "K.Button-Primary" and then "Button-Primary".
			result = GetStringForActiveTheme (buttonTypeString);


			// When a styled lookup misses, it retries once with no style, which searches
			// "K.Button" and then "Button".
			if (result == null) {
				if (!string.IsNullOrEmpty (buttonStyle)) {
					if (checkDefaultStyle) {
						result = GetStringForActiveThemeButton (buttonType, null, true);
					}
				}
			}

			if (result == null && buttonType == DWButtonType.None)
				result = GetStringForActiveThemeButton (DWButtonType.Button, buttonStyle, checkDefaultStyle);


			return result;
		}

		/// <summary>
		/// Each candidate is tried in checkOnly mode so that a miss returns null. If all of them
		/// miss, the first is resolved again without checkOnly, which returns a placeholder instead
		/// of null. An empty array returns null.
		/// </summary>
		public string GetStringForActiveThemeButtonWithFallbacks (params string[] preferredButtonTypes)
		{
			string defaultButtonID = null;

			if (preferredButtonTypes.Length < 1)
				return null;

			foreach (string s in preferredButtonTypes) {
				defaultButtonID = GetStringForActiveTheme (s, true);

				if (defaultButtonID != null) {
					return defaultButtonID;
				}
			}

			return GetStringForActiveTheme (preferredButtonTypes [0], false);

		}

		public string GetStringForActiveTheme (string wID, bool checkOnly = false)
		{
			return TryGetLanguageTag (QualifyIDWithWidgetPrefix (wID), checkOnly);
		}

		private bool WebTheme_ID_HasLanguage (string wID)
		{
			return wID.StartsWith ("l" + '.');
		}

		/// <summary>
		/// Resolves an ID against the color dictionary. On a miss it recurses on the text after the
		/// first dot, so "K.A.Title" tries "A.Title" and then "Title". Rules for an undotted miss:
		/// a length of 6 or 8 returns "l." plus the ID, even in checkOnly mode; otherwise checkOnly
		/// returns null; an ID containing ":" returns "labels.d"; anything else returns "n/a". For
		/// example, "K.Header" misses, then "Header" has six characters and becomes "l.Header".
		/// </summary>
		public string TryGetLanguageTag (string wID, bool checkOnly = false)
		{
			// A null ID gives null in checkOnly mode and "n/a" otherwise, so callers that need a
			// strict miss must pass checkOnly.
			if (wID == null) {
				if (checkOnly)
					return null;
				return "n/a";
			}
			if (s_stringsById != null) {
				string result;
				if (s_stringsById.TryGetValue (wID, out result)) {
					return result;
				}
			}

			if (wID.Contains ('.')) {
				string rightHandValue = wID.Substring (wID.IndexOf ('.') + 1);
				string result = TryGetLanguageTag(rightHandValue, checkOnly);
				return result;
			}

			if (WebTheme_ID_HasLanguage (wID)) {
				return wID;
			}

			if (wID.Length == 6 || wID.Length == 8) {
				return "l." + wID;
			}

			if (checkOnly) {
				return null;
			}

			if (wID.Contains ((":")))
				return "labels.d";

			return "n/a";
		}

		/// <summary>
		/// Stores the raw, unprefixed ID in both the color and combined dictionaries; an empty ID
		/// is ignored.
		/// </summary>
		public void AddOrUpdateStringValue (string id, string value)
		{
			if (string.IsNullOrEmpty (id))
				return;

			s_stringsById [id] = value;
			s_nullStringsById [id] = value;

		}

		/// <summary>
		/// With fallback, the answer is true for anything TryGetLanguageTag resolves in checkOnly
		/// mode, including a six- or eight-character ID that is absent. Without fallback, only an
		/// exact key in the color dictionary counts.
		/// </summary>
		public bool HasStringValueForId (string id, bool canResolveFallback)
		{
			if (string.IsNullOrEmpty (id))
				return false;

			if (canResolveFallback)
				return !string.IsNullOrEmpty (TryGetLanguageTag (QualifyIDWithWidgetPrefix (id), true));

			return s_stringsById.ContainsKey (id);
		}

		public void AddOrUpdateImageValue (string id, string value, ApplicationItem widget = null)
		{
			if (string.IsNullOrEmpty (id))
				return;

			// With a widget, the key becomes the widget's own Key plus "." plus id; GetThemeSource
			// is not applied here.
			if (widget != null) {
				string modifiedId = String.Join (".", widget.Key, id);

				id = modifiedId;
			}



			// An empty value deletes an existing image from both dictionaries. If no image exists
			// yet, the empty value is stored like any other.
			if (String.IsNullOrEmpty (value)) {

				if (s_imagesById.ContainsKey (id)) {
					bool removed = s_nullStringsById.Remove (id);
					removed = s_imagesById.Remove (id);
					return;
				}
			}
			s_imagesById [id] = value;
			s_nullStringsById [id] = value;
		}

		public void AddOrUpdateLocalizedLabel (string id, string value)
		{

			if (string.IsNullOrEmpty (id))
				return;

			s_fontsById [id] = value;
		}

		/// <summary>
		/// Case-insensitive test for membership in the two literal state names.
		/// </summary>
		public bool IsDrawableExternalState (string value)
		{
			string[] externalStates = { "ltrigger", "rtrigger" };
			return (ArrayUtil.IndexOf (externalStates, value, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>
		/// Returns the first image found across the IDs in order, each qualified with the instance
		/// prefix and then trimmed by dots; an empty array or a miss on all of them gives null.
		/// </summary>
		public string GetStringForActiveTheme (params string[] wIDs)
		{
			string graphicalReference = null;

			if (wIDs.Length < 1)
				return null;

			foreach (string s in wIDs) {
				graphicalReference = GetStringForActiveThemeWithNull (s);

				if (graphicalReference != null) {
					return graphicalReference;
				}
			}

			return null;
		}

		public string GetStringForActiveThemeWithNull (string wID)
		{
			return GetStringForActiveTheme (QualifyIDWithWidgetPrefix (wID));
		}

		/// <summary>
		/// wID must not be null, because Dictionary.TryGetValue throws on a null key.
		/// </summary>
		public string GetStringForActiveTheme (string wID)
		{
			if (s_imagesById != null) {
				string result;
				if (s_imagesById.TryGetValue (wID, out result)) {
					return result;
				}
			}

			if (wID.Contains ('.')) {
				string rightHandValue = wID.Substring (wID.IndexOf ('.') + 1);
				string result = GetStringForActiveTheme (rightHandValue);
				return result;
			}

			return null;
		}

		/// <summary>
		/// Same first-hit order as the image variant, but searches the combined dictionary.
		/// </summary>
		public string GetStringForActiveThemeDefaultMode (params string[] wIDs)
		{
			string result = null;

			if (wIDs.Length < 1)
				return null;

			foreach (string s in wIDs) {
				result = GetStringForActiveThemeDefaultMode (s);

				if (result != null) {
					return result;
				}
			}

			return null;
		}

		public string GetStringForActiveThemeDefaultMode (string wID)
		{
			return GetStringForActiveThemeDefaultModeWithNull (QualifyIDWithWidgetPrefix (wID));
		}

		/// <summary>
		/// Reads the unprefixed keys "R" for a right state and "L" for any other state from the
		/// combined dictionary, falls back to "L", and returns an empty string if neither is
		/// present.
		/// </summary>
		public string GetPaddingForActiveThemeWithInternalState (ThemeWidgetInternalState internalState)
		{
			string wID = "L";

			if (internalState == ThemeWidgetInternalState.Right) {
				wID = "R";
			}

			string result;
			if (s_nullStringsById.TryGetValue (wID, out result)) {
				return result;
			}

			if (s_nullStringsById.TryGetValue ("L", out result)) {
				return result;
			}

			return string.Empty;
		}

		public string GetStringForActiveThemeDefaultModeWithNull (string wID)
		{
			if (s_nullStringsById != null) {
				if (s_nullStringsById.ContainsKey (wID)) {
					string graphicalReference = s_nullStringsById [wID];
					return graphicalReference;
				}
			}

			if (wID.Contains ('.')) {
				string rightHandValue = wID.Substring (wID.IndexOf ('.') + 1);
				string result = GetStringForActiveThemeDefaultModeWithNull (rightHandValue);
				return result;
			}

			return null;
		}

		/// <summary>
		/// With an item, the key is that item's theme source key plus the ID; without one, the raw
		/// ID is used. Any exception, such as one from a null key, is swallowed and nothing is
		/// stored.
		/// </summary>
		public void SetThemeValue (string id, string value, ApplicationItem item = null)
		{
			try {
				s_nullStringsById [item != null ? QualifyIDWithWidgetPrefix (id, item) : id] = value;
			} catch {
			}
		}

		public string GetThemeValue (string id)
		{
			return GetValueFromDictionary (s_nullStringsById, id);
		}

		public string GetThemeValueForWidget (string wID, ApplicationItem item = null)
		{
			return GetValueFromDictionary (s_nullStringsById, QualifyIDWithWidgetPrefix (wID, item));
		}

		/// <summary>
		/// Each ID is qualified with the item's theme source key, or with the instance prefix when
		/// there is no item, before the ordered search.
		/// </summary>
		public string GetFirstThemeValueForWidget (string[] wIDs, ApplicationItem item = null)
		{
			int index;
			return GetFirstValueFromDictionary (s_nullStringsById, wIDs.Select (wID => QualifyIDWithWidgetPrefix (wID, item)).ToArray (), out index);
		}

		public string GetFirstThemeValueForWidget (string[] wIDs, out int index, ApplicationItem item = null)
		{
			return GetFirstValueFromDictionary (s_nullStringsById, wIDs.Select (wID => QualifyIDWithWidgetPrefix (wID, item)).ToArray (), out index);
		}

		public string GetPaddingForActiveTheme (string wID)
		{
			return GetValueFromDictionary (s_paddingById, QualifyIDWithWidgetPrefix (wID));
		}

		public string GetAlignmentForActiveTheme (string wID)
		{
			return GetValueFromDictionary (s_alignmentById, QualifyIDWithWidgetPrefix (wID));
		}

		public string GetStringForActiveThemeWithNull (string wID, ApplicationItem item)
		{
			return GetValueFromDictionary (s_nullStringsById, QualifyIDWithWidgetPrefix (wID, item));
		}

		/// <summary>
		/// Exact key first, then recursion on the text after the first dot; null once no dot
		/// remains. A null wID throws from ContainsKey.
		/// </summary>
		private string GetValueFromDictionary (Dictionary<string, string> values, string wID)
		{
			if (values != null) {
				if (values.ContainsKey (wID)) {
					return values [wID];
				}
			}

			if (wID.Contains ('.')) {
				string rightHandValue = wID.Substring (wID.IndexOf ('.') + 1);
				return GetValueFromDictionary (values, rightHandValue);
			}

			return null;
		}

		/// <summary>
		/// An exact match for any ID beats a trimmed fallback for an earlier one. Example: with "A"
		/// and "K.B" stored, ["K.A", "K.B"] returns K.B's value with index 1. The index comes from
		/// a case-insensitive search, so a duplicated ID reports its first position. A miss on all
		/// IDs sets the index to -1.
		/// </summary>
		private string GetFirstValueFromDictionary (Dictionary<string, string> values, string[] wIDs, out int index)
		{
			foreach (string wID in wIDs) {
				if (values != null && values.ContainsKey (wID)) {
					index = ArrayUtil.IndexOf (wIDs, wID, StringComparison.OrdinalIgnoreCase);
					return values [wID];
				}
			}

			foreach (string wID in wIDs) {
				if (wID.Contains ('.')) {
					string rightHandValue = wID.Substring (wID.IndexOf ('.') + 1);
					string result = GetValueFromDictionary (values, rightHandValue);

					if (result != null) {
						index = ArrayUtil.IndexOf (wIDs, wID, StringComparison.OrdinalIgnoreCase);
						return result;
					}
				}
			}

			index = -1;
			return null;
		}

		/// <summary>
		/// Returns the IDs themselves, not the values: secondaryID if it is an exact key in the
		/// image dictionary and primaryID if it is an exact key in the color dictionary, with no
		/// prefix or dot fallback; otherwise null.
		/// </summary>
		public void GetFirstThemeValues (string primaryID, string secondaryID, out string strID, out string imageID)
		{
			imageID = null;
			if (s_imagesById != null)
				if (secondaryID != null)
					if (s_imagesById.ContainsKey (secondaryID))
						imageID = secondaryID;

			strID = null;
			if (s_stringsById != null && primaryID != null) {
				if (s_stringsById.ContainsKey (primaryID))
					strID = primaryID;
			}
		}

		public void GetFirstLiteralThemeValues (string primaryID, string secondaryID, out string strValue, out string imagePath)
		{
			// The two input parameters are reused to hold first the found IDs and then their
			// looked-up values.
			GetFirstThemeValues (primaryID, secondaryID, out primaryID, out secondaryID);

			if (primaryID != null)
				primaryID = s_stringsById [primaryID];
			if (secondaryID != null)
				secondaryID = s_imagesById [secondaryID];

			strValue = primaryID;
			imagePath = secondaryID;


		}

		/// <summary>
		/// Replaces the whole theme from a file, with no prefix and no value modifier; read or
		/// parse failures are logged rather than thrown.
		/// </summary>
		public void LoadThemeFromXML (string path)
		{
			try {
				using (var reader = new System.IO.StreamReader (path)) {
					LoadThemeFromXmlString (reader.ReadToEnd (), false, "", null);
				}
			} catch (Exception ex) {
				Logging.Error (ex);
			}
		}

		public void LoadThemeFromXmlString (string xml, bool merge = false, string extraPrefix = "", Func<string, string> valueModifier = null)
		{
			// A non-merge load, or the first load, starts from a new ThemeEntity and empty
			// dictionaries. A merge keeps the existing ones.
			if (!merge || ActiveTheme == null) {
				ActiveTheme = new ThemeEntity ();
				s_nullStringsById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
				ResetThemeValues ();
			}


			XElement xRoot = OpmlReader.Load (xml);

			// If parsing yields no root, a non-merge call returns with the theme already emptied.
			if (null == xRoot)
				return;

			XElement root = xRoot;


			// The combined-dictionary pass uses the Styling element inside DesignerTheme when
			// those elements exist, while the typed dictionaries below always scan the whole
			// document.
			XElement z = xRoot.DescendantsAndSelf("DesignerTheme").FirstOrDefault();
			if(z != null)
			{
				root = z;
				ActiveTheme.ThemeStyle = WebUtil.GetStringAttributeIfAvailable(z, "id", "", true);

			
				XElement zz = z.DescendantsAndSelf("Styling").FirstOrDefault();

				if(zz != null)
				{
					root = zz;
					ActiveTheme.ThemeName = WebUtil.GetStringAttributeIfAvailable(zz, "id", "", true);
				}
			}
			

			// Theme Colors
			s_stringsById = ParseListIntoDictionary (xRoot, "Color", ActiveTheme.Colors, extraPrefix);

			// Theme Images
			s_imagesById = ParseListIntoDictionary (xRoot, "Image", ActiveTheme.Images, extraPrefix, valueModifier);

			// Theme Fonts
			s_fontsById = ParseListIntoDictionary (xRoot, "Font", ActiveTheme.Fonts, extraPrefix);

			// Each typed dictionary is replaced by a rebuild from ActiveTheme's accumulated list,
			// so a merge adds to earlier entries instead of dropping them. The value modifier
			// applies only to images, and extraPrefix is added to every ID.
			s_paddingById = ParseListIntoDictionary (xRoot, "Padding", ActiveTheme.Padding, extraPrefix);

			s_alignmentById = ParseListIntoDictionary (xRoot, "Alignment", ActiveTheme.Alignment, extraPrefix);


			// The first value seen for an ID is kept, so a merge never overwrites existing
			// combined entries. An element that lacks an id or value attribute throws inside the
			// try, which ends the loop there and keeps the entries added before it.
			try {
				foreach(var item in root.Descendants())
				{
					string nameString = extraPrefix + item.Attribute("id").Value;

					if(!s_nullStringsById.ContainsKey(nameString))
					s_nullStringsById.Add(nameString, item.Attribute("value").Value);
				}
			} catch{

			}
		}

		/// <summary>
		/// The caller resets the combined dictionary itself; this method covers only the five typed
		/// ones and the designer flag.
		/// </summary>
		private void ResetThemeValues ()
		{
			s_stringsById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			s_imagesById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			s_fontsById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			s_paddingById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			s_alignmentById = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			DidLoadDesignerTheme = false;
		}

		/// <summary>
		/// Appends each matching element to the theme's list and then rebuilds the dictionary from
		/// the whole list. The list is de-duplicated with ActiveTheme as the equality comparer; of
		/// the remaining entries with the same case-insensitive key, the later one wins. A missing
		/// id or value attribute throws from here.
		/// </summary>
		private Dictionary<string, string> ParseListIntoDictionary (XElement source, string tagname, List<KeyValuePair<string, string>> elementInTheme, string extraPrefix, Func<string, string> valueModifier = null)
		{
			foreach (var item in source.Descendants(tagname)) {
				string value = item.Attribute("value").Value;

				if(valueModifier != null)
				{
					value = valueModifier (value);
				}

				elementInTheme.Add (new KeyValuePair<string, string> (extraPrefix + item.Attribute ("id").Value, value));
			}



			var theKeyValuePairs = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);
			foreach (var eachKeyValue in elementInTheme.Distinct(ActiveTheme)) {
				theKeyValuePairs [eachKeyValue.Key] = eachKeyValue.Value;
			}

			return  theKeyValuePairs;
		}


		/// <summary>
		/// With a prefix, only keys starting with it are written, each under its last dotted
		/// segment, so prefix "K." turns key "K.Title" into id "Title". Without a prefix, only
		/// undotted keys are written. Keys that leave an empty segment are skipped.
		/// </summary>
		private void WriteStringValuesToXmlParent (XElement parent, Dictionary<string, string> values, string currentResType, string prefix)
		{
			foreach (var item in values) {
				if (!String.IsNullOrEmpty(prefix) && !item.Key.StartsWith (prefix, StringComparison.InvariantCultureIgnoreCase))
					continue;

				if (string.IsNullOrEmpty (prefix) && item.Key.Contains ('.'))
					continue;

				string key;

				if (!String.IsNullOrEmpty(prefix))
					key = item.Key.Split ('.').LastOrDefault();
				else
					key = item.Key;

				if (String.IsNullOrEmpty (key))
					continue;

				parent.Add (new XElement (currentResType, new XAttribute ("id", key), new XAttribute ("value", (item.Value))));
			}
		}

		/// <summary>
		/// Writes DesignerTheme, then Styling, then the typed entries, which is the nesting
		/// LoadThemeFromXmlString looks for. The combined dictionary is not written. The returned
		/// text is the declaration, a newline and the root, and it is also logged.
		/// </summary>
		public String StyleToOpml (string prefix = null)
		{
			XDocument doc = new XDocument(
				new XDeclaration("1.0", "utf-8", null));

			var design = new XElement("DesignerTheme", new XAttribute("id", ActiveTheme.ThemeStyle));
			
			doc.Add(design);

			var stylingElement = new XElement("Styling", new XAttribute ("id", ActiveTheme.ThemeName));
			
			design.Add(stylingElement);
			WriteStringValuesToXmlParent (stylingElement, s_stringsById, "Color", prefix);

			WriteStringValuesToXmlParent (stylingElement, s_imagesById, "Image", prefix);

			WriteStringValuesToXmlParent (stylingElement, s_fontsById, "Font", prefix);

			WriteStringValuesToXmlParent (stylingElement, s_paddingById, "Padding", prefix);

			WriteStringValuesToXmlParent (stylingElement, s_alignmentById, "Alignment", prefix);

			var starterXml = doc.Declaration + global::System.Environment.NewLine + doc.Root;

			Logging.Info ("Xml output: {0}", starterXml);

			return starterXml;
		}
	}
}
