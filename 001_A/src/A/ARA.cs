/*
 * Picks the value for the current language L.Language from entries like "en-US#(value)", falling
 * back to DefaultValue.
 */
using System;
using System.Text.RegularExpressions;


namespace A {
    sealed class ARA : LNA {
        private string localizedValue; LNA defaultValue;
        public ARA(string text) {
            // The lazy group ends each value at its first ")".
            MatchCollection matches = Regex.Matches(text, "([a-z]{2}-[A-Z]{2})#\\((.*?)\\)");
            for (int i = 0; i < matches.Count; i++) {
                string culture = matches[i].Groups[1].Value.ToLower();
                String currentCulture = L.Language;
                if (!String.IsNullOrEmpty(currentCulture)) {
                    currentCulture = currentCulture.ToLower();
                    // An exact culture match stops the search; a same-language match is kept, but
                    // a later one overwrites it.
                    if (currentCulture == culture) {
                        localizedValue = matches[i].Groups[2].Value; return;
                    } else if (culture.Substring(0, 2) == currentCulture.Substring(0, 2)) {
                        localizedValue = matches[i].Groups[2].Value;
                    }
                }
            }
        }
        public LNA DefaultValue { get { return defaultValue; } set { defaultValue = value; } }
        public String PQ() { String value = null; return (value = localizedValue) != null ? value : String.Empty; }
        /// <summary>
        /// Unlike PQ, yields null when nothing matched and DefaultValue is unset.
        /// </summary>
        object LNA.NQ(object data) { return localizedValue == null ? (DefaultValue != null ? DefaultValue.NQ(data) : null) : localizedValue; }
    }
} //Name Space
