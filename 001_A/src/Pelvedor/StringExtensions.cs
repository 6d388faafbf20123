namespace Pelvedor
{
	/// <summary>
	/// The null-or-empty tests of string in extension form, as screens write them
	/// (text.IsNullOrEmpty()), and a fallback for empty text.
	/// </summary>
	internal static class StringExtensions
	{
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
	}
}
