using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataExtensions"/> under the names that copies of the framework in this folder give its
	/// members (KVL is MSTitle, PSL and JZL format a date range as the framework does): J strips HTML tags, I
	/// decodes HTML entities, Z writes a date with its time, O the date alone, R the time alone.
	/// </summary>
	internal static partial class NDL
	{
		internal static string J(string html)
		{
			return DataExtensions.RemoveHtmlTags(html);
		}

		internal static string I(string html)
		{
			return DataExtensions.HtmlDecode(html);
		}

		internal static string Z(DateTime value)
		{
			return DataExtensions.FormatDateNormal(value);
		}

		internal static string O(DateTime value)
		{
			return DataExtensions.FormatDatumNormaalWithoutTime(value);
		}

		internal static string R(DateTime value)
		{
			return DataExtensions.FormatTijd(value);
		}
	}
}
