/*
 * Strips diacritics by decomposing the text, dropping non-spacing marks and recomposing it, so "é"
 * becomes "e". On any exception, including null input, it logs the error and returns the input
 * unchanged.
 */
using System;
using System.Text;

namespace Pelvedor
{
    static class CoreStringExtensions
    {

		internal static string NormalizeString(this string input)
		{
			try
			{
				string formD = input.Normalize(NormalizationForm.FormD);
				var sb = new StringBuilder();

				foreach (char ch in formD)
				{
					var uc = Char.GetUnicodeCategory(ch);
					if (uc != System.Globalization.UnicodeCategory.NonSpacingMark)
					{
						sb.Append(ch);
					}
				}
				return sb.ToString().Normalize(NormalizationForm.FormC);
			}
			catch(Exception e)
			{
				Log.Error(e);
			}
			return input;
		}
    }
}
