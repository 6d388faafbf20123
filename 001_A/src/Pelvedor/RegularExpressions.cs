/*
 * Shared compiled patterns, and two helpers that turn free text into lowercase ASCII identifiers.
 */
using System;
using System.Text.RegularExpressions;

namespace Pelvedor
{
    static class RegularExpressions
    {
        static internal readonly Regex WhiteSpaceRegex = new Regex("[\\s]+", RegexOptions.Compiled);
        // Matches everything not alph-numeric or _ 
        static internal readonly Regex SlugRegex = new Regex("[^A-Za-z0-9_]+", RegexOptions.Compiled);
        static internal readonly Regex SlugRegexWithoutUnderscore = new Regex("[^A-Za-z0-9]+", RegexOptions.Compiled);
        static internal readonly Regex DrawingNo = new Regex("[0-9]{4}[A-Za-z]{2}", RegexOptions.Compiled);

        /// <summary>
        /// Runs of whitespace become underscores first, then other characters are dropped: "Hello
        /// World!" gives "hello_world".
        /// </summary>
        static internal string ToSafeName (this string input)
        {
            return SlugRegex.Replace(WhiteSpaceRegex.Replace(input, "_"), string.Empty).ToLowerInvariant();
        }

        /// <summary>
        /// Underscores are removed too: "Hello World!" gives "helloworld".
        /// </summary>
        static internal string ToSafeSlug (this string input)
        {
            return SlugRegexWithoutUnderscore.Replace(input, string.Empty).ToLowerInvariant();
        }
    }
}
