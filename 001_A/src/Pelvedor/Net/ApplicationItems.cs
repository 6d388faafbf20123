/*
 * Keeps one shared TranslationTable tied to a current language code and resolves display texts
 * through it. The static constructor sets "EN" and then runs Initialize. Initialize first takes
 * the device locale and then lets a non-empty value from DMI.FJ override it. Any change of
 * language drops the cached table, and the Instance getter rebuilds it under a lock on the next
 * access. Get(key) pulls the segment for the current language out of a multi-language key.
 * TranslationTable fills AZI slots chosen by each row's Type in Fill, and its Translate methods
 * and TranslateRows read those slots back to overwrite values.
 */
using A;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Java.Util;

namespace Pelvedor.Net
{
    /// <summary>Représentation de la classe ApplicationItems, liés aux textes des applications.</summary>
    internal static partial class ApplicationItems
    {
        #region Fields
        /// <summary>Objet utilisé pour gérer thread-safe l'instantiation d'un nouveau singleton.</summary>
        private static readonly Object Verrou = new Object();

        /// <summary>
        /// The shared table; null means the next Instance access builds a new one for
        /// _currentLanguage.
        /// </summary>
        private static TranslationTable _instance;
        private static string _currentLanguage;
        /// <summary>
        /// Raw Locale.Default.Language last seen, kept unmapped so Instance can compare it directly
        /// with the locale.
        /// </summary>
        private static string _deviceLanguage;
        #endregion

        #region Constructor
        /// <summary>Initialise un nouvel de la classe <see cref="ApplicationItems"/>.</summary>
        static ApplicationItems()
        {
            // Seeded before Initialize so that lastlanguage there is never null when Equals is
            // called on it.
            _currentLanguage = "EN";
            Initialize();
        }
        #endregion

        #region Methods
        /// <summary>Initialise cette instance.</summary>
        internal static void Initialize()
        {
            // Captured before CheckCurrentLangage runs, so the final comparison catches a change
            // coming from either the device locale or the stored value.
            String lastlanguage = _currentLanguage;
            // Empty string is passed as the second argument; an empty or null result leaves the
            // device language in place.
            String newlanguage = DMI.FJ("LanguageSetIndex", string.Empty);
            CheckCurrentLangage();

            // A non-empty stored value takes priority over the device language, e.g. device "de"
            // with a stored "FR" leaves "FR" as current.
            if (!String.IsNullOrEmpty(newlanguage))
            {
                if (newlanguage != _currentLanguage)
                {
                    GMI.IJ("language setting '{0}' replaces '{1}'", newlanguage, _currentLanguage);
                    _currentLanguage = newlanguage;
                }
            }

            // Si la langue a changé par rapport à la langue courante, on recharge les ressources.
            if (!lastlanguage.Equals(_currentLanguage, StringComparison.OrdinalIgnoreCase))
            {
                _instance = null;
            }
        }

        /// <summary>Chaîne indiquant la langue utilisée par les items.</summary>
        internal static String LanguageSetIndex
        {
            get { return _currentLanguage; }
            set
            {
                // Ordinal, case-sensitive test, so going from "fr" to "FR" still counts as a
                // change and clears the table.
                if (_currentLanguage == value) { return; }

                GMI.IJ("changing current language from '{0}' to '{1}'", _currentLanguage, value);
                _currentLanguage = value;
                _instance = null; // To load the new language items at next instance access
            }
        }

        /// <summary>
        /// Takes the device language as the current one and clears the table whenever that changes
        /// the current language.
        /// </summary>
        private static void CheckCurrentLangage()
        {
            string lang = Locale.Default.Language;
            _deviceLanguage = lang;
            // Only the exact string "fr_FR" is mapped to "FR"; any other value such as "de" is
            // used unchanged as the current language.
            if (lang == "fr_FR")
            {
                lang = "FR";
            }
            if (_currentLanguage != lang)
            {
                _currentLanguage = lang;
                _instance = null;
            }
        }

        /// <summary>Valeur de l'instance singleton de MenuItems.</summary>
        internal static TranslationTable Instance
        {
            get
            {
                // Checked on every access, so a change of device language drops the cached table
                // before the lock below rebuilds it.
                if (Locale.Default.Language != _deviceLanguage) { CheckCurrentLangage(); }

                // Assure le thread-safe dans la création de l'instance partagée sur l'application.
                lock (Verrou)
                {
                    if (_instance == null)
                    {
                        // Creation and the call to X with the current language both happen inside
                        // the lock, so concurrent first accesses build the table only once.
                        _instance = new TranslationTable();
                        _instance.X(_currentLanguage);
                    }
                }

                // Retourne la valeur du singleton.
                lock (Verrou)
                {
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Picks one key from tab by clamping i into range and returns its lookup: with three keys,
        /// i = 5 uses tab[2], i = -1 uses tab[0] and i = 1 uses tab[1]. An empty tab gives index -1
        /// and throws IndexOutOfRangeException.
        /// </summary>
        internal static String Get(int i, params string[] tab)
        {
            return Instance[tab[i < tab.Length ? (i >= 0 ? i : 0) : tab.Length - 1]];
        }

        /// <summary>Retourne le texte de la langue courante contenu dans la clé spécifiée.</summary>
        /// <param name="key">Clé de la valeur en cours.</param>
        internal static String Get(String key)
        {
            // Null or empty keys are returned as they are, without touching Instance.
            if (String.IsNullOrEmpty(key)) { return key; }
            String currentLang = LanguageSetIndex;
            // The tag is upper-cased, and both searches ignore case: for language "fr" the markers
            // are "[FR] (" and ")[FR]", so key "[EN] (Open)[EN][FR] (Ouvrir)[FR]" yields "Ouvrir".
            String languageTag = String.Format("[{0}]", currentLang.ToUpper());
            String languageEnclosureStart = String.Format("{0} (", languageTag);
            String languageEnclosureEnd = String.Format("){0}", languageTag);
            Int32 startIndex = key.IndexOf(languageEnclosureStart, 0, StringComparison.OrdinalIgnoreCase);
            if (startIndex >= 0)
            {
                // The end marker is searched from the start marker onward, so a ")[FR]" placed
                // before "[FR] (" is ignored.
                Int32 endIndex = key.IndexOf(languageEnclosureEnd, startIndex, StringComparison.OrdinalIgnoreCase);
                if (endIndex > startIndex)
                {
                    Int32 realStartIndex = (startIndex + languageEnclosureStart.Length);
                    Int32 length = (endIndex - realStartIndex);
                    var res = key.Substring(realStartIndex, length);
                    return res;
                }
            }
            // Fallback to a neutral segment: the text starts right after the "]" of "[??]" and
            // stops before ")[??]". For example, "[??]Ok)[??]" yields "Ok", and adjacent markers
            // yield an empty string.
            languageEnclosureStart = "[??]";
            languageEnclosureEnd = ")[??]";
            Int32 startIndex2 = key.IndexOf(languageEnclosureStart, 0, StringComparison.OrdinalIgnoreCase);
            if (startIndex2 >= 0)
            {
                Int32 startIndex3 = key.IndexOf(']', startIndex2) + 1;
                Int32 endIndex = key.IndexOf(languageEnclosureEnd, startIndex3, StringComparison.OrdinalIgnoreCase);
                if (endIndex >= startIndex3)
                {
                    Int32 length = (endIndex - startIndex3);
                    var res = key.Substring(startIndex3, length);
                    return res;
                }
            }

            // A key with no matching segment comes back unchanged, so plain keys pass straight
            // through.
            return key;
        }
        #endregion

        /// <summary>Gère l'instantiation et le contenu du singleton.</summary>
        internal sealed partial class TranslationTable
        {
            /// <summary>Dictionnaire contenant les éléments des menus.</summary>
            private Dictionary<String, String> _items;
            /// <summary>Object servant de Mutex lors de la modification de la liste des items.</summary>
            private readonly Object verou = new Object();
            /// <summary>
            /// Slot 0 is null and slots 1 to 4 are filled by Fill using each row's Type value as
            /// the index. Translate(ApplicationItem) reads slot 1, Translate(CPJ) reads slot 2,
            /// Load hands _items to slot 3 and TranslateRows reads slot 4. Fill's log labels these
            /// slots outline, color, environment and application.
            /// </summary>
            private AZI[] _items2 = { null, new AZI(), new AZI(), new AZI(), new AZI() };

            /// <summary>Initialise une nouvelle instance de la classe <see cref="TranslationTable"/>.</summary>
            public TranslationTable()
            {
                lock (verou)
                {
                    _items = new Dictionary<String, String>();
                }
            }

            /// <summary>Retourne la valeur de la clé spécifiée.</summary>
            /// <param name="aKey">La valeur de la clé dont on veut connaître la valeur.</param>
            [System.Runtime.CompilerServices.IndexerName("W")]
            public String this[String aKey]
            {
                get
                {
                    lock (verou)
                    {
                        // A missing or empty key returns the key itself, so untranslated keys show
                        // as they are and a null key gives null.
                        return (!String.IsNullOrEmpty(aKey) && _items.ContainsKey(aKey))
                               ? _items[aKey]
                               : aKey;
                    }
                }
            }

            /// <summary>Remplace les valeurs des lignes de la table par les items d'application par défaut.</summary>
            public void TranslateRows(DataTable dtItems)
            {
                // Needs an "ID" column and at least one row; otherwise it logs and leaves the
                // table untouched.
                if (dtItems == null || dtItems.Columns.Contains("ID") == false || dtItems.Rows.Count < 1) { GMI.IJ("register item null"); return; }

                Int32 idItemIndex = dtItems.Columns.IndexOf("ID");
                Int32 numberOfItemsToReplace = 0; // Nombre d'item qui seront remplacé

                // Uses slot 4, the one Fill's log labels "application".
                AZI itemsToReplace = _items2[4];
                if (itemsToReplace.Count < 1)
                {
                    GMI.IJ("no default application items");
                    return;
                }

                // BeginLoadData/EndLoadData suspend notifications, index upkeep and constraints
                // around the bulk overwrite of rows.
                dtItems.BeginLoadData();

                var applicationLanguages = itemsToReplace;
                foreach (DataRow row in dtItems.Rows)
                {
                    var id = VVI.amu(row[idItemIndex]);
                    Dictionary<String, String> dicTranslations;
                    // The indexer of slot 4 gives either null or a dictionary whose keys are used
                    // as column names. A key naming a column missing from dtItems makes the
                    // DataRow indexer throw ArgumentException.
                    if ((dicTranslations = applicationLanguages[id]) != null)
                    {
                        numberOfItemsToReplace++;
                        row.BeginEdit();
                        foreach (var pair in dicTranslations)
                        {
                            row[pair.Key] = pair.Value;
                        }
                        // AcceptChanges ends the pending edit and leaves each row Unchanged, so
                        // the replaced values do not show up as modifications of the table.
                        row.AcceptChanges();
                        row.EndEdit();
                    }
                }

                dtItems.EndLoadData();

                // Logs only when at least one row matched an id in slot 4.
                if (numberOfItemsToReplace > 0)
                {
                    GMI.IJ("loaded '{0}' default application items type {1} and language {2}",
                                numberOfItemsToReplace, dtItems.TableName, _currentLanguage);
                }
            }

            /// <summary>Traduit la valeur de l'item spécifié.</summary>
            public void Translate(CPJ item)
            {
                // Looks up slot 2 by the item's ApplicationItemId and Key; a null result keeps the
                // item's current Value through the ?? operator.
                string value = _items2[2][VVI.amu(item.ApplicationItemId), item.Key] ??
                               item.Value;
                item.Value = value;
            }

            /// <summary>Traduit l'opération spécifiée.</summary>
            public void Translate(ApplicationItem operationGUI)
            {
                Dictionary<String, String> itemsGUI;
                if (operationGUI == null) { return; }
                AZI outlineItems = _items2[1];
                if (outlineItems == null) { return; }

                // The id goes through VVI.amu before lookup, the same as the ids Fill passes to
                // the slots.
                var id = VVI.amu(operationGUI.Id);
                if ((itemsGUI = outlineItems[id]) == null) { return; }
                // An operation whose description has no entry under its id keeps its description.
                String description;
                if (itemsGUI.TryGetValue(operationGUI.Description, out description))
                {
                    operationGUI.Description = description;
                }
            }

            /// <summary>Initialise ce dictionnaire des items de menu avec les items spécifiés.</summary>
            /// <param name="qualifier">Qualifier on which to load.</param>
            public void Load(String qualifier, ApplicationInfo appInfo)
            {
                // Stops with a log line when IVI.amm returns false for this appInfo and qualifier.
                if (!IVI.amm(appInfo, qualifier))
                {
                    GMI.IJ("no resource {0}", appInfo == null ? "default language" : string.Empty);
                    return;
                }

                // The stream and table are disposed once Fill has read them; Fill hands their
                // values to the slots, so nothing keeps using the table afterwards.
                using (MemoryStream ms = new MemoryStream())
                using (DataTable dt = new DataTable("sacinterface"))
                {
                    // With a null appInfo the current language is also used as the default
                    // language, and TWI.Z.C is passed. Otherwise TWI.Z.N is passed and the
                    // application's DefaultLanguage becomes the second choice.
                    if (appInfo == null)
                    {
                        GMI.IJ("try to load de default langage");
                        IVI.Y(appInfo, qualifier, TWI.Z.C, ms);
                        JGI.H(ms, dt);
                        Fill(dt, LanguageSetIndex, LanguageSetIndex);
                    }
                    else
                    {
                        GMI.IJ("try to load resources for '{0}'", appInfo.DrawingNo);
                        IVI.Y(appInfo, qualifier, TWI.Z.N, ms);
                        JGI.H(ms, dt);
                        Fill(dt, LanguageSetIndex, appInfo.DefaultLanguage);
                    }
                }

                // Slot 3 receives _items under verou, the same lock the indexer takes, so readers
                // never see it mid-update.
                if (_items2[3] != null)
                {
                    lock (verou)
                    {
                        _items2[3].G(_items);
                    }
                }
            }

            /// <summary>
            /// Tries three steps in turn. First it returns initialLanguage itself when FCI.J gives
            /// a non-negative result for it. Next it tries the part before the first '-'. Last it
            /// returns the first entry starting with that part plus '-', e.g. "en-GB" can end as
            /// "en-US", or null when none does. StartsWith here is culture-sensitive and
            /// case-sensitive.
            /// </summary>
            public string ExtractInternalLanguage(string initialLanguage, string[] languages)
            {
                if (FCI.J(languages, initialLanguage, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return initialLanguage;
                }

                var sLangArray = initialLanguage.Split('-');
                if (FCI.J(languages, sLangArray[0], StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return sLangArray[0];
                }

                var sLang = string.Format("{0}-", sLangArray[0]);
                return languages.FirstOrDefault((string i) => i.StartsWith(sLang));
            }

            /// <summary>Méthode initialisant l'instance avec des éléments.</summary>
            /// <param name="table">Table contenant les items à charger.</param>
            /// <param name="language">Langue courante.</param>
            /// <param name="defaultLanguage">Langue par défaut de l'application.</param>
            public void Fill(DataTable table, String language, String defaultLanguage)
            {
                if (table == null || table.Rows.Count < 1 || table.Columns.Contains("text") == false) { GMI.IJ("no data loaded"); return; }

                // Keeps only the columns whose name, upper-cased with the current culture, is
                // listed in PPI.geCRA; these are the candidate language columns.
                String[] dataColumnNames = table.Columns.Cast<DataColumn>().Where((c) => PPI.geCRA.Contains(c.ColumnName.ToUpper(CultureInfo.CurrentCulture))).Select((col) => col.ColumnName).ToArray();

                // Each lookup passes the previous result to RCI.J as its second argument. The
                // candidates therefore chain from the language to the default language to
                // "invariant" and then to "text".
                var first = RCI.J(ExtractInternalLanguage("invariant", dataColumnNames), "text");
                var defaultColumn = RCI.J(ExtractInternalLanguage(defaultLanguage, dataColumnNames), first);
                var languageColumn = RCI.J(ExtractInternalLanguage(language, dataColumnNames), defaultColumn);
                // Labels for the log: a language served by another column shows as
                // "language(column)", e.g. "de(en)", otherwise just the column name.
                var languages = new[]
                                               {
                                                       language != languageColumn ? string.Format("{0}({1})", language, languageColumn) : languageColumn,
                                                       defaultLanguage != defaultColumn ? string.Format("{0}({1})", defaultLanguage, defaultColumn) : defaultColumn,
                                                       "invariant" != first ? string.Format("{0}({1})", "invariant", first) : first
                                               };

                // Blanks a label equal to the one before it; the order matters, so a chain where
                // all three are equal keeps only the first.
                if (languages[1] == languages[2]) { languages[2] = null; }
                if (languages[0] == languages[1]) { languages[1] = null; }

                // IndexOf returns -1 for a missing column; only slots 4 and 5 are checked for that
                // before being read per row.
                int[] indeces =
                    {
                        table.Columns.IndexOf("ID"),
                        table.Columns.IndexOf("text"),
                        table.Columns.IndexOf(languageColumn),
                        table.Columns.IndexOf("Type"),
                        table.Columns.IndexOf(defaultColumn),
                        table.Columns.IndexOf(first ?? "text")
                    };

                int[] transferred = new int[_items2.Length];
                string[] stringTypes = { "outline", "color", "environment", "application" };

                foreach (DataRow row in table.Rows)
                {
                    var id = VVI.amu(row[indeces[0]]);

                    // The "text" column value is what goes to the slot as the section, while the
                    // translated text comes from the language column.
                    var section = VVI.amu(row[indeces[1]]);

                    // The language column value goes to RCI.J together with the default column
                    // value, and that result goes with the invariant column value, in that order
                    // of preference.
                    var text = RCI.J(RCI.J(VVI.amu(row[indeces[2]]), indeces[4] >= 0 ? VVI.amu(row[indeces[4]]) : null),
                               indeces[5] >= 0 ? VVI.amu(row[indeces[5]]) : null);

                    // The Type value is used directly as the index into _items2, and transferred
                    // counts the rows for which that slot's G returned true.
                    var type = VVI.amt(row[indeces[3]]);
                    if (_items2[type].G(id, section, text)) { transferred[type]++; }
                }

                // Builds one summary per slot 1 to 4. For example, 10 accepted rows with Count 12
                // give "outline+12(10?)". No accepted rows, or 12 of 12, give "outline(0/12)".
                for (var i = 1; i < stringTypes.Length + 1; i++)
                {
                    if (transferred[i] > 0 && transferred[i] != _items2[i].Count)
                    {
                        stringTypes[i - 1] = string.Format("{0}+{1}({2}?)", stringTypes[i - 1], _items2[i].Count,
                                             transferred[i]);
                        continue;
                    }
                    stringTypes[i - 1] = string.Format("{0}(0/{1})", stringTypes[i - 1], _items2[i].Count);
                }

                // The placeholders are used out of order. {0} is the language, or
                // "language+default" when they differ. {2} is the non-empty column labels, {1} the
                // slot summaries and {3} the candidate column names.
                GMI.IJ("filled language {0} => {2} ({1}) (columns '{3}')",
                        language != defaultLanguage ? string.Format("{0}+{1}", language, defaultLanguage) : language,
                        string.Join("/", stringTypes),
                        string.Join(", ", languages.Where((item) => !string.IsNullOrEmpty(item))),
                        string.Join(", ", dataColumnNames));
            }
        }
    }
}
