using System;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Picking a text among settings and defaults, and reading loose values as text, date or
	/// number. "Empty" means null or "".
	/// </summary>
	internal static class StringHelper
	{
		/// <summary>
		/// The first of the texts that is not empty, or "" when all are.
		/// </summary>
		internal static string FirstNonEmpty(params string[] values)
		{
			if (values != null)
			{
				foreach (var value in values)
				{
					if (!string.IsNullOrEmpty(value))
					{
						return value;
					}
				}
			}
			return string.Empty;
		}

		internal static string Coalesce(params string[] values)
		{
			return FirstNonEmpty(values);
		}

		/// <summary>
		/// value, or fallback when value is empty.
		/// </summary>
		internal static string IfEmpty(string value, string fallback)
		{
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		internal static string DefaultIfEmpty(string value, string fallback)
		{
			return IfEmpty(value, fallback);
		}

		/// <summary>
		/// The value as text; "" for null or DBNull.
		/// </summary>
		internal static string NVL(object value)
		{
			return Global.DBString(value);
		}

		internal static DateTime ToDateTime(object value)
		{
			return Global.DBDateTime(value);
		}

		internal static int ToInt32(object value)
		{
			return Global.DBInt(value);
		}
	}
}
