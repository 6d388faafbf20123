using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataExtensions"/> under the names that other copies of the framework in this folder (ZIK,
	/// LUI, DateTimeHelper, Utilities) give its members, as NDL does for others: N strips
	/// HTML tags, O decodes HTML entities, Y writes a date with its time, T the date alone, X the time alone.
	/// </summary>
	internal static class EWI
	{
		internal static string N(string html)
		{
			return DataExtensions.RemoveHtmlTags(html);
		}

		internal static string O(string html)
		{
			return DataExtensions.HtmlDecode(html);
		}

		/// <summary>The item at index, or null outside the list (DataExtensions.FromIndex).</summary>
		internal static T O<T>(System.Collections.Generic.IList<T> list, int index) => DataExtensions.FromIndex(list, index);

		internal static string Y(DateTime value)
		{
			return DataExtensions.FormatDateNormal(value);
		}

		internal static string T(DateTime value)
		{
			return DataExtensions.FormatDatumNormaalWithoutTime(value);
		}

		internal static string X(DateTime value)
		{
			return DataExtensions.FormatTijd(value);
		}
	}
}
