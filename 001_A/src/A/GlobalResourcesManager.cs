/*
 * Resolves the app's UI language and hands out a cached text provider for it. The language comes
 * from the phone locale, which is overridden by a non-empty, different "Application_Language"
 * value. The static constructor runs RefreshLanguage once. After that, each Resources read under
 * s_Lock re-runs it only if the locale has changed. A language change clears s_Provider, so the
 * next Resources read builds a new provider. Localize picks the segment tagged with the current
 * language out of a multi-language string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Java.Util;

using YTYLibrary;


namespace A
{
    /// <summary>
    /// Gestionaire de ressources globales. 
    /// - Utilise un fournisseur de résources (TextResourceProvider), trié par langue (GlobalResourcesManager.Language).
    /// </summary>
    static partial class GlobalResourcesManager
    {
        #region GlobalResourcesProvider Singleton


        /// <summary>
        /// Serialises locale syncing and the lazy creation of s_Provider inside Resources.
        /// </summary>
        private static object s_Lock;
        /// <summary>
        /// Cached provider for s_Language; null means the next Resources read must build one.
        /// </summary>
        private static TextResourceProvider s_Provider;

        static GlobalResourcesManager()
        {
            s_Lock = new object();
            // Records the locale now, so SyncWithSystemLanguage only reacts to later changes.
            s_SystemLanguage = Locale.Default.Language;

            s_Language = "ja";

            RefreshLanguage();
        }
        /// <summary>
        /// Recomputes s_Language: the phone locale language, replaced by the H value when that
        /// value is non-empty and differs from it.
        /// </summary>
        internal static void RefreshLanguage()
        {
            string l_OldLang = s_Language;
            string l_csLang = YTY.H("Application_Language", string.Empty);
            s_Language = Locale.Default.Language;

            if (!string.IsNullOrEmpty(l_csLang) && l_csLang != s_Language)
            {
                MSY.Q("Application Language = {0}, Phone Language = {1}", new object[] { l_csLang, s_Language });
                s_Language = l_csLang;
            }
            
            // The comparison ignores case, so "EN" to "en" keeps the cached provider; any real
            // change drops it.
            if (! l_OldLang.Equals(s_Language, StringComparison.OrdinalIgnoreCase))
            {
                s_Provider = null;
            }
        }

        #endregion




        #region Language

        private static string s_Language;

        internal static string Language
        {
            get { return s_Language; }
            // Unlike RefreshLanguage, this setter compares case-sensitively, and setting a new
            // value also drops the cached provider.
            set
            {
                if (s_Language == value)
                {
                    return;
                }

                MSY.Q("Language {0} -> {1}", new object[] { s_Language, value });
                
                s_Language = value;
                s_Provider = null; // force reload
            }
        }

        #endregion



        #region Thread safe get resources

        private static string s_SystemLanguage;

        private static void SyncWithSystemLanguage()
        {
            // Only a locale change triggers RefreshLanguage, so the "Application_Language" value
            // is not re-read on every access.
            if (s_SystemLanguage != Locale.Default.Language)
            {
                s_SystemLanguage = Locale.Default.Language;
                RefreshLanguage();
            }
        }

        internal static TextResourceProvider Resources
        {
            get
            {
                TextResourceProvider l_Provider;

                lock (s_Lock)
                {
                    // Re-reads the language settings only when the phone locale has changed.
                    SyncWithSystemLanguage();

                    // Build and cache happen inside the same lock, so concurrent first reads share
                    // one provider.
                    l_Provider = s_Provider;
                    if (l_Provider == null)
                    {
                        l_Provider = new TextResourceProvider();
                        l_Provider.Y(s_Language);
                        s_Provider = l_Provider;
                    }
                }

                lock (s_Lock)
                {
                    return l_Provider;
                }
            }
        }

        /// <summary>
        /// Picks one key from keys by index, clamped to the valid range, and looks it up in the
        /// current provider.
        /// </summary>
        internal static string GetText(int index, params string[] keys)
        {
            var l = GlobalResourcesManager.Resources; // thread safe

            // Example: with keys {"a","b"}, index 5 gives "b" and index -1 gives "a". An empty
            // keys array gives index -1 and throws.
            var i = keys[index < keys.Length ? (index >= 0 ? index : 0) : keys.Length - 1];

            return l[i];
        }

        /// <summary>
        /// Returns the part of text wrapped in the current language's tag; otherwise the first
        /// "&lt;:" segment; otherwise text unchanged.
        /// </summary>
        internal static string Localize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var l = GlobalResourcesManager.Language; // thread safe lang


            string l_cstTagStart;
            string l_cstTagEnd;

            // get main language
            string l_cstLang = string.Format("{0}", l.ToUpper());
            // Example: for Language "fr" the tags are "<FR>" and "</FR>". The searches ignore
            // case, so "<fr>Salut</fr><en>Hi</en>" yields "Salut".
            l_cstTagStart = string.Format("<{0}>", l_cstLang);
            l_cstTagEnd = string.Format("</{0}>", l_cstLang);

            int l_iStartpos;
            int l_iEndpos;
            int l_iTagpos;
            string l_cstResult;

            l_iStartpos = text.IndexOf(l_cstTagStart, 0, StringComparison.OrdinalIgnoreCase);
            if (l_iStartpos >= 0)
            {
                l_iEndpos = text.IndexOf(l_cstTagEnd, l_iStartpos, StringComparison.OrdinalIgnoreCase);
                // "<FR></FR>" yields an empty string rather than falling through.
                if (l_iEndpos > l_iStartpos)
                {
                    l_iTagpos = l_iStartpos + l_cstTagStart.Length;
                    l_cstResult = text.Substring(l_iTagpos, l_iEndpos - l_iTagpos);

                    return l_cstResult;
                }
            }


            // Main language not found -> try to get any valid text
            l_cstTagStart = "<:";
            l_cstTagEnd = ":>";

            int l_iTagStartPos;

            l_iTagStartPos = text.IndexOf(l_cstTagStart, 0, StringComparison.OrdinalIgnoreCase);
            if (l_iTagStartPos >= 0)
            {
                // The fallback text starts just after the first ']' following "<:". For example,
                // "<:[en]Hi:>" yields "Hi".
                l_iStartpos = text.IndexOf(']', l_iTagStartPos) + 1;
                l_iEndpos = text.IndexOf(l_cstTagEnd, l_iStartpos, StringComparison.OrdinalIgnoreCase);
                if (l_iEndpos >= l_iStartpos)
                {
                    l_cstResult = text.Substring(l_iStartpos, l_iEndpos - l_iStartpos);

                    return l_cstResult;
                }
            }

            // No valid language tag found : return pure text
            return text;
        }

        #endregion



        #region T7NS text resource provider

        internal sealed partial class TextResourceProvider
        {
            #region Private

            /// <summary>
            /// Guards all three collections, because the indexer both reads and records missing
            /// keys.
            /// </summary>
            private readonly object m_Lock = new object();

            /// <summary>
            /// Texts for the loaded language, which the indexer checks first.
            /// </summary>
            private Dictionary<string, string> m_Texts;
            /// <summary>
            /// Second-choice texts; a hit here still counts the key as missing.
            /// </summary>
            private Dictionary<string, string> m_PreloadedTexts;
            /// <summary>
            /// Keys not found in m_Texts, each stored once in the order first requested.
            /// </summary>
            private List<string> m_MissingKeys;
            private List<Tuple<string, string>> m_Pairs;
            
            public TextResourceProvider()
            {
                lock (m_Lock)
                {
                    m_MissingKeys = new List<string>();
                    m_Pairs = new List<Tuple<string, string>>();

                    // dictionnaires
                    m_Texts = new Dictionary<string, string>();
                    m_PreloadedTexts = new Dictionary<string, string>();
                }
            }

            #endregion


            #region Public

            /// <summary>
            /// Looks a key up in m_Texts, then m_PreloadedTexts, and finally falls back to the key
            /// itself. Null or empty keys are returned unchanged and not recorded.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        return key;
                    }

                    string l_Result;

                    lock (m_Lock)
                    {
                        if (m_Texts.ContainsKey(key))
                        {
                            l_Result = m_Texts[key];

                            return l_Result;
                        }

                        if (m_PreloadedTexts.ContainsKey(key))
                        {
                            // register the missing key
                            if (!m_MissingKeys.Contains(key))
                            {
                                m_MissingKeys.Add(key);
                            }

                            l_Result = m_PreloadedTexts[key];

                            return l_Result;
                        }

                        // Uses original text
                        if (!m_MissingKeys.Contains(key))
                        {
                            m_MissingKeys.Add(key);
                        }

                        l_Result = key;

                        return l_Result;
                    }
                }
            }


            #endregion
        }

        #endregion
    }
}
