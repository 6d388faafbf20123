/*
 * Keeps the app's current language and a lazily built translation table for it, and picks
 * language-specific parts out of text. The language is set from the device locale and a server
 * setting in Refresh, by the CurrentLanguage setter, or again by the device locale on each
 * Translations read; each of these paths nulls the cached table when the language changes. The
 * next Translations read then builds a new TGR under SyncRoot and calls its D method with the
 * current language. TGR keeps a key-to-text dictionary behind its own lock and four EGR sets that
 * LoadTable fills from a DataTable. Load, UpdateRows and both Translate overloads read from or
 * write to those sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;


using Java.Lang;
using Java.Util;


using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Java.Net;




namespace A
{
    // This class manages the multilanguages translations
    internal static partial class MGR // Multilanguage GR
    {
        /// <summary>
        /// Guards creating and returning the cached table in Translations; currentLanguage itself
        /// is written without this lock.
        /// </summary>
        private static object SyncRoot = new object();
        /// <summary>
        /// Null means the table is rebuilt on the next Translations read.
        /// </summary>
        private static TGR translations = null; // dictionary of languages codes dictionaries
        /// <summary>
        /// Used only until the static constructor's Refresh replaces it with the device language.
        /// </summary>
        private static string currentLanguage = "en"; // default language

        /// <summary>
        /// Runs Refresh once before MGR is first used, so the language already reflects the device
        /// and server settings.
        /// </summary>
        static MGR()
        {
            Refresh();
        }

        internal static void Refresh()
        {
            var previousLanguage = currentLanguage; // save the current value to see if it has changed after

            // Read with an empty fallback; an empty result leaves the device language in place.
            var serverLanguage = TNR.LE("ServerLanguage", string.Empty); // a new language has been set on the server
            // The device language is applied before the server value is checked, so a non-empty
            // server language overrides it. Example: previous "en", device "fr", server "de" gives
            // "de".
            DetectDeviceLanguage();
            if (!string.IsNullOrEmpty(serverLanguage))
            {
                if (serverLanguage != currentLanguage)
                {
                    AXR.RE("Login - New language from the server: {0}, previous one: {1}", new object[] { serverLanguage, currentLanguage });
                    currentLanguage = serverLanguage;
                }
            }

            // DetectDeviceLanguage already drops the cache when the device language differs. This
            // case-insensitive check also drops it when the server value changed the language.
            if (!previousLanguage.Equals(currentLanguage, StringComparison.OrdinalIgnoreCase))
            {
                translations = null;
            }
        }



        // Set / get the current language
        internal static string CurrentLanguage
        {
            get
            {
                return currentLanguage;
            }
            set
            {
                // The check is case-sensitive, so the same value in the same case keeps the cached
                // table.
                if (currentLanguage == value)
                {
                    return;
                }

                // A later Translations read checks the device locale again and replaces this value
                // if the two differ.
                AXR.RE("User language switch from {0} to {1}", new object[] { currentLanguage, value });

                // save language value
                currentLanguage = value;

                translations = null; // Reset the translation dictionary
            }
        }

        // Get the device language
        private static void DetectDeviceLanguage()
        {
            // Locale.Default.Language gives the language code, for example "en".
            string deviceLanguage = Java.Util.Locale.Default.Language; // ex: en
            if (deviceLanguage == "si-LK")
            {
                deviceLanguage = "si";
            }

            // Any other value, including one set by the server or the setter, is replaced here and
            // the cache is dropped.
            if (currentLanguage != deviceLanguage)
            {
                currentLanguage = deviceLanguage;
                translations = null; // Reset the translation dictionary
            }
        }


        /// <summary>
        /// Each read checks the device language first, so a locale change made while the app runs
        /// takes effect on the next lookup.
        /// </summary>
        internal static TGR Translations
        {
            get
            {
                DetectDeviceLanguage(); // Update the translation language
                lock (SyncRoot)
                {
                    // The build runs inside the lock, so concurrent readers wait until D has run
                    // on the new table.
                    if (translations == null)
                    {
                        translations = new TGR();
                        translations.D(currentLanguage);
                    }
                }

                lock (SyncRoot)
                {
                    return translations;
                }
            }
        }

        // WARNING: Double return ===> string[] arguments must always finish eith the default language
        internal static string Translate(int index, params string[] texts)
        {
            // The index is clamped: negative gives the first text, and a value at or past the end
            // gives the last one. Example: {"a","b","c"} with 5 gives "c", and with -1 gives "a".
            // The texts array must not be empty.
            return Translations[texts[index < texts.Length ? (index >= 0 ? index : 0) : texts.Length - 1]];
        }



        /// <summary>
        /// Reads text such as "Hi [.FR=Salut]" for the current language "fr": startTag "[.FR=" is
        /// found at 3, valueStart is 8 and the first ']' is at 13, so "Salut" is returned. Any text
        /// outside the tag is dropped.
        /// </summary>
        internal static string Localize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text; // nothung to do
            }

            string language = CurrentLanguage;
            string marker = string.Format("{0}", language.ToUpper()); // Should be explicitly in UPPER
            string startTag = string.Format("[.{0}=", marker);
            string endTag = string.Format("]", marker);

            int start = text.IndexOf(startTag, 0, StringComparison.OrdinalIgnoreCase);
            if (start >= 0)
            {
                // Searches from the tag, so the first ']' after it ends the value. A ']' inside
                // the value therefore cuts it short.
                int end = text.IndexOf(endTag, start, StringComparison.OrdinalIgnoreCase); // must be after the expected language
                if (end > start)
                {
                    int valueStart;
                    valueStart = start + startTag.Length;

                    int valueLength;
                    valueLength = end - valueStart;

                    string value;
                    value = text.Substring(valueStart, valueLength);

                    return value;
                }
            }

            // Falls back to the EN part when the current language has no part or that part has no
            // closing bracket.
            startTag = "[.EN=";
            endTag = "]";

            int defaultStart = text.IndexOf(startTag, 0, StringComparison.OrdinalIgnoreCase); // EN is considered as the default language
            if (defaultStart >= 0)
            {
                int defaultValueStart;
                // The value starts just after the EN tag, as a language part does above.
                defaultValueStart = defaultStart + startTag.Length;

                // A missing closing ']' gives -1 here, and the whole text is then returned
                // unchanged, as when there is no EN part.
                int defaultEnd = text.IndexOf(endTag, defaultValueStart, StringComparison.OrdinalIgnoreCase);
                if (defaultEnd >= 0)
                {
                    int defaultLength;
                    defaultLength = defaultEnd - defaultValueStart;

                    string defaultValue;
                    defaultValue = text.Substring(defaultValueStart, defaultLength); // it is our full result

                    return defaultValue;
                }
            }



            // No language localizaed parts -> Full static String
            return text;
        }

        internal sealed partial class TGR
        {
            /// <summary>
            /// Maps keys to translated text. The indexer reads it, and Load passes it to sets[3].T.
            /// </summary>
            private Dictionary<string, string> entries;
            private readonly object syncRoot = new object();
            /// <summary>
            /// Slot 0 is null. Translate(GKR) reads slot 1, Translate(SHE) slot 2, Load slot 3 and
            /// UpdateRows slot 4. LoadTable fills whichever slot a row's set number selects.
            /// </summary>
            private EGR[] sets = new EGR[] { null, new EGR(), new EGR(), new EGR(), new EGR() };

            public TGR()
            {
                lock (this.syncRoot)
                {
                    entries = new Dictionary<string, string>();
                }
            }


            public string this[string key]
            {
                get
                {
                    lock (this.syncRoot)
                    {
                        // A null, empty or unknown key is returned unchanged, so untranslated keys
                        // appear as they are.
                        return !string.IsNullOrEmpty(key) ? (entries.ContainsKey(key) ? entries[key] : key) : key;
                    }
                }
            }

            // Updates the rows of a given datatable with the translations of their keys
            public void UpdateRows(DataTable table)
            {
                // Needs a table with rows and a YYR.K column; otherwise it logs and returns
                // without changes.
                if (table == null || !table.Columns.Contains(YYR.K) || table.Rows.Count < 1)
                {
                    AXR.RE("EXPLICIT XERROR MGR.G(DataTable) - NoRowsOrColumns", new object[0]);
                    return;
                }

                int keyIndex = table.Columns.IndexOf(YYR.K);
                int updated = 0;
                // Only the set in slot 4 feeds row updates; if it is empty, nothing is changed.
                EGR rowSet = this.sets[4];
                if (rowSet.Count < 1)
                {
                    AXR.RE("EXPLICIT XERROR MGR.G(DataTable) - Languages", new object[0]);
                    return;
                }

                // BeginLoadData turns off notifications, index maintenance and constraints while
                // the rows are rewritten.
                table.BeginLoadData();

                foreach (DataRow row in table.Rows)
                {
                    // Rows whose key value has no entry in the set are skipped and not counted.
                    Dictionary<string, string> values = rowSet[WQR.amu(row[keyIndex])];
                    if (values == null)
                    {
                        continue;
                    }

                    ++updated;
                    row.BeginEdit();
                    foreach (KeyValuePair<string, string> pair in values)
                    {
                        // Each pair's key names the column to overwrite with its value.
                        row[pair.Key] = pair.Value;
                    }

                    // AcceptChanges commits the new values as the row's originals, so the row
                    // shows no pending modification.
                    row.AcceptChanges();
                    row.EndEdit();
                }

                table.EndLoadData();

                if (updated > 0)
                {
                    AXR.RE("Multilanguage.Update: {0} rows have been updated of {1} using {2}", new object[] { updated, table.TableName, MGR.currentLanguage });
                }
            }

            public void Translate(SHE resource)
            {
                // Looks up by the resource's application item id and key in set 2. A null result
                // keeps the existing Value.
                string value = sets[2][WQR.amu(resource.ApplicationItemId), resource.Key];
                resource.Value = value ?? resource.Value;
            }

            public void Translate(GKR item)
            {
                // The item is given to an RGR whose Q method is passed to All for each matching
                // entry.
                RGR applier = new RGR();
                applier.R = item;
                if (applier.R == null)
                {
                    return;
                }

                EGR itemSet = sets[1];
                if (itemSet == null)
                {
                    return;
                }

                string id = WQR.amu(applier.R.Id);
                // Returns early when set 1 has no entry for the item's id.
                if (itemSet[id] == null)
                {
                    return;
                }

                itemSet[id].All(applier.Q);
            }

            public void Load(string source, Pelvedor.ApplicationInfo application)
            {
                // Returns early when VQR.amm reports no content. The log shows "AI" when the
                // application is null.
                if (!VQR.amm(application, source))
                {
                    AXR.RE("TGR.G() : Impossible to retrieve the update content. {0}", new object[] { application == null ? "AI" : string.Empty });
                    return;
                }

                System.IO.MemoryStream stream = new System.IO.MemoryStream();

                try
                {
                    DataTable table = new DataTable(QQR.T);
                    try
                    {
                        // Without an application, the global YYR.O.C content is loaded and the
                        // current language serves as both wanted and default language. With an
                        // application, YYR.O.I is loaded and its DefaultLanguage is the fallback.
                        if (application == null) // global resources
                        {
                            AXR.RE("TGR.G() <default> ", new object[0]);
                            VQR.X(application, source, YYR.O.C, stream);
                            NRR.J(stream, table);
                            LoadTable(table, MGR.CurrentLanguage, MGR.CurrentLanguage);
                        }
                        else
                        {
                            AXR.RE("TGR.G() {0}", new object[] { application.DrawingNo });
                            VQR.X(application, source, YYR.O.I, stream);
                            NRR.J(stream, table);
                            LoadTable(table, MGR.CurrentLanguage, application.DefaultLanguage);
                        }
                    }
                    finally
                    {
                        table?.Dispose();
                    }
                }
                finally
                {
                    stream?.Dispose();
                }

                // Runs after the table and stream are disposed. The entries dictionary is passed
                // to set 3 under the instance lock so that indexer reads do not overlap it.
                if (sets[3] != null)
                {
                    lock (this.syncRoot)
                    {
                        sets[3].T(this.entries);
                    }
                }
            }

            public string FindLanguage(string language, string[] languages)
            {
                // A non-negative result from QDR.R counts as a match.
                if (QDR.R(languages, language, StringComparison.OrdinalIgnoreCase) >= 0) // first: try the exact one ("EE-ee")
                {
                    return language;
                }

                // Example: languages {"fr","pt-BR"}. "fr-CA" fails the exact match, and its main
                // part "fr" matches here. "pt" fails both steps and gets "pt-BR" from the third
                // one.
                string[] parts = language.Split(new char[] { '-' });
                string[] mainParts = parts;
                if (QDR.R(languages, mainParts[0], StringComparison.OrdinalIgnoreCase) >= 0) // second: try the main part ("EE")
                {
                    return mainParts[0];
                }

                // third: return the first part of the culture that has the same main part ("ee-....")
                string prefix = string.Format("{0}-", mainParts[0]);
                // IndexOf equal to 0 means the candidate starts with the prefix, ignoring case.
                // Null is returned when nothing matches.
                return languages.FirstOrDefault(candidate => candidate.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) == 0); // may be null
            }


            // Loads the translation sets with a given datatable, using the wanted language, then the default language
            public void LoadTable(DataTable table, string wantedLanguage, string defaultLanguage)
            {
                // Needs rows and a YYR.M column; otherwise it logs and leaves every set as it is.
                if (table == null || table.Rows.Count < 1 || !table.Columns.Contains(YYR.M))
                {
                    AXR.RE("EXPLICIT XERROR MGR.D(DataTable)", new object[0]);
                    return;
                }

                // Get the language columns
                string[] languageColumnNames = new string[] { YYR.V, YYR.G, YYR.YRS, YYR.MLM, YYR.IGP };
                // Only columns named in languageColumnNames, compared ignoring case, are offered
                // as language columns.
                var languageColumns = table.Columns.Cast<DataColumn>().Where(column => languageColumnNames.Contains(column.ColumnName, StringComparer.OrdinalIgnoreCase));
                var columnNames = languageColumns.Select(column => column.ColumnName).ToArray();

                string defaultMatch = FindLanguage("default", columnNames);
                // Each resolved column goes through VGR.R together with the column resolved before
                // it, chaining wanted, language and default columns back to YYR.M.
                string defaultColumn = VGR.R(defaultMatch, YYR.M);

                string languageColumn = VGR.R(FindLanguage(defaultLanguage, columnNames), defaultColumn);
                string wantedColumn = VGR.R(FindLanguage(wantedLanguage, columnNames), languageColumn);

                // Each entry shows the requested language and the column chosen for it when the
                // two differ.
                string[] summary = new string[]
                {
                    wantedLanguage != wantedColumn ? string.Format(YYR.LM, wantedLanguage, wantedColumn) : wantedColumn,
                    defaultLanguage != languageColumn ? string.Format(YYR.LM, defaultLanguage, languageColumn) : languageColumn,
                    "default" != defaultColumn ? string.Format(YYR.LM, "default", defaultColumn) : defaultColumn,
                };


                // The order matters: slot 2 is cleared first, then slot 1. If all three are "fr",
                // only the first "fr" is kept for the log.
                if (summary[1] == summary[2])
                    summary[2] = null;
                if (summary[0] == summary[1])
                    summary[1] = null;


                // Order is alias, key, wanted column, set number, language column and default
                // column. IndexOf gives -1 for a missing column, which is why slots 4 and 5 are
                // checked before use.
                int[] columnIndexes = new int[]{
                    table.Columns.IndexOf(YYR.K),
                    table.Columns.IndexOf(YYR.M),
                    table.Columns.IndexOf(wantedColumn),
                    table.Columns.IndexOf(YYR.RM),
                    table.Columns.IndexOf(languageColumn),
                    table.Columns.IndexOf(defaultColumn ?? YYR.M),
                };


                int[] updatedCounts = new int[this.sets.Length];
                string[] setNames = new string[] { "ToSet", "AdditionalLanguage", "DefaultLanguage", "AdditionalDefaultsUsed" };

                foreach (DataRow row in table.Rows)
                {
                    string alias = WQR.amu(row[columnIndexes[0]]);
                    string key = WQR.amu(row[columnIndexes[1]]);
                    // The value is taken from the wanted column, then the language column, then
                    // the default column, nested through VGR.R.
                    string value = VGR.R(VGR.R(WQR.amu(row[columnIndexes[2]]), columnIndexes[4] >= 0 ? WQR.amu(row[columnIndexes[4]]) : null), columnIndexes[5] >= 0 ? WQR.amu(row[columnIndexes[5]]) : null);
                    // The set number in the YYR.RM column selects which entry of sets receives the
                    // row.
                    int setIndex = WQR.amt(row[columnIndexes[3]]);

                    // Only rows for which T returns true are counted as updated.
                    if (this.sets[setIndex].T(alias, key, value))
                    {
                        updatedCounts[setIndex]++;
                    }
                } // foreach row

                // Runs over sets 1 to 4, with setNames[setIndex - 1] as the label. Example: set 2
                // with 10 entries, 3 of them updated, gives "AdditionalLanguage(10/3)". Otherwise
                // only the total is shown.
                for (int setIndex = 1; setIndex < setNames.Length + 1; setIndex++)
                {
                    int updated;
                    updated = updatedCounts[setIndex];

                    int total;
                    total = this.sets[setIndex].Count;

                    if (updated > 0)
                    {
                        if (updated != total)
                        {
                            setNames[setIndex - 1] = string.Format("{0}({1}/{2})", setNames[setIndex - 1], total, updated);
                            continue;
                        }
                    }

                    setNames[setIndex - 1] = string.Format("{0}({1})", setNames[setIndex - 1], total);
                }


                // Prepare a full message
                AXR.RE("MGR.X(C) - {0}{3}({1}) {2}", new object[]
                {
                    (wantedLanguage != defaultLanguage ? string.Format("{0}→{1}", wantedLanguage, defaultLanguage) : wantedLanguage),
                    string.Join("+", setNames),
                    string.Join(", ", summary.Where(entry => !string.IsNullOrEmpty(entry))),
                    string.Join(", ", columnNames)
                });
            }
        }
    }
}
