/*
 * Holds compiled regular expressions built from looked-up pattern strings, and two helpers that
 * clean text with them and return it in lowercase.
 */
using System.Text.RegularExpressions;

namespace A
{
    internal static class MarkupExtensions
    {
        internal static readonly Regex EntityPattern = new Regex(GFI.H(467355), RegexOptions.Compiled);
        internal static readonly Regex TagPattern = new Regex(GFI.H(467394), RegexOptions.Compiled);
        internal static readonly Regex SymbolPattern = new Regex(GFI.H(467423), RegexOptions.Compiled);
        internal static readonly Regex BlockPattern = new Regex(GFI.H(467450), RegexOptions.Compiled);
        internal static string StripMarkup(this string text)
        {
            // BlockPattern matches are replaced first by a looked-up string, and only then are
            // TagPattern matches removed, so tag removal also sees the replaced text.
            return TagPattern.Replace(BlockPattern.Replace(text, GFI.H(134019)), string.Empty).ToLowerInvariant();
        }
        internal static string RemoveSymbols(this string text)
        {
            return SymbolPattern.Replace(text, string.Empty).ToLowerInvariant();
        }
    }
}
