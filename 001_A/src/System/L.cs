/*
 * Works out the UI language from the device locale and a saved user setting, loads one shared
 * Translations set for it on first use, and answers lookups for keyed strings, counted words and
 * text that holds "[lang_XX]" blocks. Any change of language drops the cached set, so the next
 * access to S builds and loads a new one. Translations parses a table whose language columns are
 * chosen by PickLanguage and fills four maps by row type. Field, property and CMS content values
 * are later copied onto items and data rows, and resource strings go into the dictionary the
 * indexer reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Pelvedor;
using MitaDex;
using Java.Util;

namespace System
{
    static partial class L
    {
        static object translationsLock = new object();
        /// <summary>
        /// Cached translations for the current language; null means S must rebuild them on its next
        /// access.
        /// </summary>
        static L.Translations s;
        /// <summary>
        /// The static constructor runs Reset, which replaces this value with the device or user
        /// language before any use.
        /// </summary>
        static string language = "nl";
        /// <summary>
        /// Raw device language seen at the last Reset; S compares the live locale with it to notice
        /// a change.
        /// </summary>
        static string deviceLocale;

        static L()
        {
            Reset();
        }

        /// <summary>
        /// The device language is applied first and a saved user choice then overrides it, so the
        /// user setting wins. Example: device "iw" with no setting gives "he"; device "en" with
        /// setting "fr" gives "fr".
        /// </summary>
        internal static void Reset()
        {
            var current = language;
            // Stored unmapped, since S compares it with the raw locale value.
            deviceLocale = Locale.Default.Language;

            var user = Pelvedor.SystemInfo.LoadSetting("pelvedor.language.v3", string.Empty);
            CheckLanguage();
            if (!string.IsNullOrEmpty(user) && user != language) {
                Log.Info("User selected language {0}, device is in {1}.", user, language);
                language = user;
            }

            // Compared ignoring case with the language held before the call, so only a real change
            // drops the cached set.
            if (!current.Equals(language, StringComparison.OrdinalIgnoreCase))
                L.s = null;
        }

        internal static string Language
        {
            get
            {
                return language;
            }

            set
            {
                // Setting the same value keeps the loaded set; any other value drops it. The
                // choice is not saved, and a later device locale change runs Reset, which replaces
                // it.
                if (language == value)
                    return;
                Log.Info("Language changed from {0} to {1}.", language, value);
                language = value;
                L.s = null;
            }
        }

        /// <summary>
        /// Forces the language to the device language, mapping the old Hebrew code "iw" to "he".
        /// </summary>
        static void CheckLanguage()
        {
            var device = Locale.Default.Language;
            if (device == "iw")
                device = "he";

            if (language != device) {
                language = device;
                L.s = null;
            }
        }

        internal static L.Translations S
        {
            get
            {
                // Each access re-reads the device locale; only when the device locale itself has
                // changed is the language resolved again, keeping the user's choice.
                if (Locale.Default.Language != deviceLocale)
                    Reset();
                // Creation and Load happen inside the lock, so concurrent first callers build only
                // one set.
                lock (translationsLock) {
                    if (s == null) {
                        s = new L.Translations();
                        s.Load(language);
                    }
                }

                lock (translationsLock)
                    return s;
            }
        }

        /// <summary>
        /// Picks one key by count and returns its translation; names needs at least one entry.
        /// </summary>
        internal static string Amount(int aantal, params string[] names)
        {
            // With names {"none","one","many"}: aantal 0 gives "none", 1 gives "one", 7 gives
            // "many", and -2 gives "none".
            var index = aantal >= names.Length ? names.Length - 1 : aantal >= 0 ? aantal : 0;
            return S[names[index]];
        }

        /// <summary>
        /// Returns the text of the current language's block, else of the first language block, else
        /// the whole string unchanged.
        /// </summary>
        internal static string GetValueForMultilingualString(string multilingualString)
        {
            if (string.IsNullOrEmpty(multilingualString))
                return multilingualString;

            // For language "nl" the tags are "[lang_NL]" and "[/lang_NL]"; the searches ignore
            // case, so "[lang_nl]" matches too.
            var tag = string.Format("lang_{0}", Language.ToUpper());
            var openTag = string.Format("[{0}]", tag);
            var closeTag = string.Format("[/{0}]", tag);

            var open = multilingualString.IndexOf(openTag, 0, StringComparison.OrdinalIgnoreCase);
            if (open >= 0) {
                var close = multilingualString.IndexOf(closeTag, open, StringComparison.OrdinalIgnoreCase);
                if (close > open) {
                    var start = open + openTag.Length;
                    // Example: "[lang_en]Hi[/lang_en][lang_nl]Hoi[/lang_nl]" with language "nl"
                    // returns "Hoi".
                    return multilingualString.Substring(start, close - start);
                }
            }

            // no block for the current language, take the first language block
            openTag = "[lang_";
            closeTag = "[/lang_";
            var first = multilingualString.IndexOf(openTag, 0, StringComparison.OrdinalIgnoreCase);
            if (first >= 0) {
                // begin lies just past the first ']' after "[lang_", and end is the first close
                // tag of any language after it; with language "de" the example above returns "Hi".
                var begin = multilingualString.IndexOf(']', first) + 1;
                // When no ']' follows, begin is 0 and end is -1, so the whole string is returned.
                var end = begin > 0 ? multilingualString.IndexOf(closeTag, begin, StringComparison.OrdinalIgnoreCase) : -1;
                if (end >= begin)
                    return multilingualString.Substring(begin, end - begin);
            }

            return multilingualString;
        }

        internal partial class Translations
        {
            /// <summary>
            /// Values of the Type column; they index maps directly, so slot 0 stays null and a
            /// row's type must be 1 to 4.
            /// </summary>
            private const int FieldsMap = 1;
            private const int PropertyMap = 2;
            private const int ResourceMap = 3;
            private const int ContentMap = 4;

            private object synchronizationToken = new object();
            private TranslationMap[] maps = { null, new TranslationMap(), new TranslationMap(), new TranslationMap(), new TranslationMap() };
            private Dictionary<string, string> strings;

            public Translations()
            {
                lock (synchronizationToken)
                    strings = new Dictionary<string, string>();
            }

            /// <summary>
            /// Returns the key itself when it is null, empty or untranslated, so callers still get
            /// displayable text.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    lock (synchronizationToken)
                        return string.IsNullOrEmpty(key) || !strings.ContainsKey(key) ? key : strings[key];
                }
            }

            /// <summary>
            /// Overwrites columns of rows whose Id has content translations; each entry names a
            /// column and its new value.
            /// </summary>
            public void TranslateCmsContent(DataTable table)
            {
                if (table == null || !table.Columns.Contains("Id") || table.Rows.Count < 1) {
                    Log.Info("No PK or data");
                    return;
                }

                var pkindex = table.Columns.IndexOf("Id");
                var replacements = 0;
                var translations = maps[ContentMap];
                if (translations.Count < 1) {
                    Log.Info("No cmscontent translations");
                    return;
                }

                // Suspends notifications, index upkeep and constraint checks while rows are
                // overwritten.
                table.BeginLoadData();

                foreach (DataRow row in table.Rows) {
                    // The Id is turned into a string to match the map keys; rows with no
                    // translation are left untouched.
                    var translation = translations[Global.DBString(row[pkindex])];
                    if (translation == null)
                        continue;

                    replacements++;
                    row.BeginEdit();
                    foreach (var kvp in translation)
                        row[kvp.Key] = kvp.Value;
                    // AcceptChanges marks the row Unchanged, so the translated values do not show
                    // up as pending edits.
                    row.AcceptChanges();
                    row.EndEdit();
                }

                table.EndLoadData();

                if (replacements > 0)
                    Log.Info("Translated cmscontent {0:D} rows in {1} to {2}.", replacements, table.TableName, L.language);
            }

            /// <summary>
            /// Keeps the current value when no translation exists for this item id and property
            /// key.
            /// </summary>
            public void TranslateProperty(Pelvedor.DataModel.AMCustomPropertyItem property)
            {
                property.Value = maps[PropertyMap][Global.DBString(property.ApplicationItemId), property.Key] ?? property.Value;
            }

            /// <summary>
            /// Copies each translated field onto the ApplicationItem property of the same name;
            /// names with no writable property are skipped.
            /// </summary>
            public void TranslateFields(ApplicationItem appitem)
            {
                if (appitem == null)
                    return;

                var map = maps[FieldsMap];
                if (map == null)
                    return;

                var appitemId = Global.DBString(appitem.Id);
                if (map[appitemId] == null)
                    return;

                // All serves as a loop; the lambda returns true so every entry is visited.
                map[appitemId].All(kvp => {
                    var prop = DataManager.GetProperty(typeof(Pelvedor.ApplicationItem), kvp.Key);
                    if (null != prop && prop.CanWrite)
                        prop.SetValue(appitem, kvp.Value, null);
                    return true;
                });
            }

            /// <summary>
            /// A missing blob leaves all loaded maps and strings as they are. With app null the
            /// system file is read with the designer crypto; otherwise the app's file is read with
            /// the current crypto and the app's default language as fallback.
            /// </summary>
            public void LoadFromFile(string filename, Pelvedor.ApplicationInfo app)
            {
                if (!Pelvedor.FileManager.BlobExists(app, filename)) {
                    Log.Info("No {0}translations available", app == null ? "system " : string.Empty);
                    return;
                }

                using (var stream = new MemoryStream())
                using (var dt = new DataTable("Translations")) {
                    if (app == null) {
                        // load system translations
                        Log.Info("Loading translations from designer");
                        Pelvedor.FileManager.LoadEncryptedBlob(app, filename, Pelvedor.Session.Current.DesignerCrypto, stream);
                        DataStreamConverter.StreamToDataTable(stream, dt);
                        // The requested language doubles as the fallback here, so the chain is
                        // that language, then English, then the key text.
                        ParseTranslationsTable(dt, L.Language, L.Language);
                    }
                    else {
                        // load application translations
                        Log.Info("Loading translations from app '{0}'", app.DrawingNo);
                        Pelvedor.FileManager.LoadEncryptedBlob(app, filename, Pelvedor.Session.Current.CurrentCrypto, stream);
                        DataStreamConverter.StreamToDataTable(stream, dt);
                        ParseTranslationsTable(dt, L.Language, app.DefaultLanguage);
                    }
                }

                // Resource translations are flattened into the indexer's dictionary under the same
                // lock the indexer uses.
                if (maps[ResourceMap] != null) {
                    lock (synchronizationToken)
                        maps[ResourceMap].Flatten(strings);
                }
            }

            /// <summary>
            /// Returns requested when listed (ignoring case), else its part before the first '-',
            /// else the first listed variant of that part, else null. Example: "pt-BR" against
            /// {"en","pt-PT"} gives "pt-PT"; "nl-BE" against {"nl"} gives "nl".
            /// </summary>
            public string PickLanguage(string requested, string[] available)
            {
                if (available.IndexOf(requested, StringComparison.OrdinalIgnoreCase) >= 0)
                    return requested;

                var fallback = requested.Split('-', System.StringSplitOptions.None);
                if (available.IndexOf(fallback[0], StringComparison.OrdinalIgnoreCase) >= 0)
                    return fallback[0];

                var part = string.Format("{0}-", fallback[0]);

                // StartsWith is given no comparison here, so unlike the checks above this test is
                // case-sensitive.
                return available.FirstOrDefault(lang => lang.StartsWith(part));
            }

            public void ParseTranslationsTable(DataTable translations, string language, string fallback)
            {
                if (translations == null || translations.Rows.Count < 1 || !translations.Columns.Contains("Key")) {
                    Log.Info("No translations available");
                    return;
                }

                // lets collect all available languages
                var systemfields = new[] { "id", "key", "modifiedon", "type", "isdeleted" };
                // Every column other than the five system ones, compared in lower case, counts as
                // a language column.
                var extrakeys = (
                    from column in translations.Columns.Cast<DataColumn>()
                    where !systemfields.Contains(column.ColumnName.ToLowerInvariant())
                    select column.ColumnName
                    ).ToArray();
                var maximum = "en";
                // The chain is built from the back: English, or the Key column when there is no
                // English column; then the fallback language or that; then the requested language
                // or the app fallback. Example: columns en and nl-NL, language "nl", fallback "de"
                // give nl-NL, en, en.
                var fallbackmax = PickLanguage(maximum, extrakeys).OrWhenNullOrEmpty("Key"); // dit moet hardcoded, want dit zit altijd in de tabel
                var fallbackapp = PickLanguage(fallback, extrakeys).OrWhenNullOrEmpty(fallbackmax);
                var requested = PickLanguage(language, extrakeys).OrWhenNullOrEmpty(fallbackapp);

                // and write uo what was used
                var used = new[] { 
                    language != requested ? string.Format("{0}({1})", language, requested) : requested, 
                    fallback != fallbackapp ? string.Format("{0}({1})", fallback, fallbackapp) : fallbackapp, 
                    "en" != fallbackmax ? string.Format("{0}({1})", "en", fallbackmax) : fallbackmax
                };
                // Adjacent equal steps are dropped so each source is logged once; a substituted
                // language shows as "nl(nl-NL)".
                if (used[1] == used[2])
                    used[2] = null;
                if (used[0] == used[1])
                    used[1] = null;

                var columnfallbackapp = translations.Columns.IndexOf(fallbackapp);
                var columnfallbackmax = translations.Columns.IndexOf(fallbackmax);
                var indexes = new[] { translations.Columns.IndexOf("Id"), translations.Columns.IndexOf("Key"), translations.Columns.IndexOf(requested), translations.Columns.IndexOf("Type"), columnfallbackapp, columnfallbackmax };
                var counters = new int[maps.Length];

                foreach (DataRow row in translations.Rows) {
                    var translid = Global.DBString(row[indexes[0]]);
                    var key = Global.DBString(row[indexes[1]]);
                    // Empty cells fall through to the app fallback column and then the English or
                    // Key column, so each row takes the first non-empty value in the chain.
                    var valu = Global.DBString(row[indexes[2]]).OrWhenNullOrEmpty(columnfallbackapp >= 0 ? Global.DBString(row[columnfallbackapp]) : null).OrWhenNullOrEmpty(columnfallbackmax >= 0 ? Global.DBString(row[columnfallbackmax]) : null);
                    var maptype = Global.DBInt(row[indexes[3]]);
                    // Each row goes to the map chosen by its Type; counters record how many Add
                    // calls returned true per map.
                    if (maps[maptype].Add(translid, key, valu))
                        counters[maptype]++;
                }

                // One summary entry per map slot 1 to 4 shows the map's total and, when it differs
                // from this table's additions, the added number in parentheses, e.g.
                // "res:120(80)".
                var counts = new[] { "prop", "field", "res", "cms" };
                for (int i = 1; i < counts.Length + 1; i++)
                    counts[i - 1] = counters[i] > 0 && counters[i] != maps[i].Count ? string.Format("{0}:{1}({2})", counts[i - 1], maps[i].Count, counters[i]) : string.Format("{0}:{1}", counts[i - 1], maps[i].Count);
                Log.Info("Translation '{0}': {1} [use '{2}' from {3}]", language != fallback ? string.Format("{0}(def:{1})", language, fallback) : language, string.Join(" ", counts), string.Join("->", used.Where(step => !string.IsNullOrEmpty(step))), string.Join(",", extrakeys));
            }
        }
    }
}
