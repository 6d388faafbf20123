/*
 * Strips accent marks from text by decomposing it, dropping combining marks and recomposing the
 * rest; on any exception it reports the error and returns the input unchanged.
 */
using System;
using System.Globalization;
using System.Text;

namespace A
{
    internal static class StringExtensions
    {
        internal static string RemoveDiacritics(this string text)
        {
            try
            {
                var normalized = text.Normalize(NormalizationForm.FormD);
                var builder = new StringBuilder();
                var characters = normalized;
                for (Int32 index = 0; index < characters.Length; index++) {
                    var character = characters[index];
                    var category = CharUnicodeInfo.GetUnicodeCategory(character);
                    // After FormD decomposition "é" becomes "e" plus a non-spacing acute mark, so
                    // skipping the mark leaves plain "e".
                    if (category != UnicodeCategory.NonSpacingMark)
                    {
                        builder.Append(character);
                    }
                }
                return builder.ToString().Normalize(NormalizationForm.FormC);
            }
            catch (Exception exception)
            {
                ZYR.J(exception);
                return text;
            }
        }
    }
}
