/*
 * Picks one localized text from a multi-language string when constructed, matching each regex
 * hit's language tag against System.L.Language, and serves it through IEI.VU, falling back to
 * DefaultValue when nothing matched.
 */
using System.Text.RegularExpressions;

namespace A
{
    internal sealed class MAI : IEI
    {
        string localizedText;
        IEI defaultValue;

        public MAI(string text)
        {
            // Group 1 of each match is read as a language tag and group 2 as its text; an exact
            // case-insensitive match stops the scan, while a match on only the first two letters
            // is kept and may be overwritten by a later one.
            MatchCollection matches = Regex.Matches(text, WEB.U(487259));
            for (int i = 0; i < matches.Count; i++)
            {
                var language = matches[i].Groups[1].Value.ToLower();
                var currentLanguage = System.L.Language;
                if (!string.IsNullOrEmpty(currentLanguage))
                {
                    currentLanguage = currentLanguage.ToLower();
                    if (currentLanguage == language)
                    {
                        localizedText = matches[i].Groups[2].Value;
                        return;
                    }
                    else if (language.Substring(0, 2) == currentLanguage.Substring(0, 2))
                    {
                        localizedText = matches[i].Groups[2].Value;
                    }
                }
            }
        }

        public IEI DefaultValue { get { return defaultValue; } set { defaultValue = value; } }
        public string GU() { return localizedText ?? string.Empty; }

        object IEI.VU(object context)
        {
            // With no match and no DefaultValue this yields null, while GU yields an empty string.
            if (localizedText != null) return localizedText;
            if (DefaultValue != null) return DefaultValue.VU(context);
            return null;
        }
    }
}
