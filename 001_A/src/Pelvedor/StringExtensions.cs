using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// Short forms on strings and values: formatting (F, With), null to empty, whole numbers with a
	/// fallback, and the null-or-empty tests of string in extension form, as screens write them
	/// (text.IsNullOrEmpty()).
	/// </summary>
	internal static class StringExtensions
	{
		/// <summary>string.Format with the text as the format.</summary>
		internal static string F(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		/// <summary>The value put into the given format: 3.F("Item_{0}") is "Item_3".</summary>
		internal static string F(this int value, string format)
		{
			return string.Format(format, value);
		}

		/// <summary>string.Format with the text as the format.</summary>
		internal static string Fmt(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		/// <summary>string.Format with the text as the format.</summary>
		internal static string With(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		/// <summary>The text with %xx escapes and '+' (a space) decoded; null stays null.</summary>
		internal static string UrlDecode(this string value)
		{
			return value == null ? null : System.Net.WebUtility.UrlDecode(value);
		}

		internal static string EmptyIfNull(this string value)
		{
			return value ?? string.Empty;
		}

		internal static string OrEmpty(this string value)
		{
			return value ?? string.Empty;
		}

		/// <summary>The whole number in the text, or defaultValue when it holds none.</summary>
		internal static int TryParsIntDefault(this string input, int defaultValue)
		{
			return Validation.TryParsIntDefault(input, defaultValue);
		}

		/// <summary>The yes/no in the text ("true", "1", ...), or defaultValue when it holds none.</summary>
		internal static bool TryParseBoolDefault(this string input, bool defaultValue)
		{
			return Validation.TryParseBoolDefault(input, defaultValue);
		}

		internal static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		internal static bool IsNullOrWhiteSpace(this string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}

		/// <summary>
		/// The text itself, or defaultValue when the text is null or empty.
		/// </summary>
		internal static string DefaultIfNullOrEmpty(this string value, string defaultValue)
		{
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>
		/// The text cut to at most maxLength characters, ending in "..." when it was cut (a short label of a
		/// longer text, as AM:TruncateWithDots gives it).
		/// </summary>
		internal static string ToSlugDotted(this string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
				return value;
			if (maxLength <= 3)
				return value.Substring(0, Math.Max(0, maxLength));
			return value.Substring(0, maxLength - 3).TrimEnd() + "...";
		}

		/// <summary>
		/// Text that holds right-to-left letters (Hebrew, Arabic) starts with the right-to-left mark, so that
		/// views which lay text out left to right (map marker titles) show it in its own direction. Other
		/// text is returned as it is.
		/// </summary>
		internal static string ConvertRtl(this string value)
		{
			if (string.IsNullOrEmpty(value) || value[0] == '\u200F')
				return value;
			foreach (char c in value)
			{
				if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
					return '\u200F' + value;
			}
			return value;
		}
	}
}
