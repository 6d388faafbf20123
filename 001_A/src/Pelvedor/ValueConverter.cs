using System;
using System.Data;
using System.Globalization;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Converts loosely typed values (settings, item fields, data rows, script arguments) to the
	/// type a caller needs. Null, DBNull and text that does not parse give the type's empty value,
	/// or null for the Nullable and OrNull variants. The readers are those of MitaDex.Global.
	/// </summary>
	internal class ValueConverter
	{
		protected ValueConverter()
		{
		}

		/// <summary>
		/// Display text: numbers and dates in the current culture, "" for no value.
		/// </summary>
		internal static string ToText(object value)
		{
			if (value == null || value is DBNull)
			{
				return string.Empty;
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Stored text: numbers and dates in the invariant culture, "" for no value.
		/// </summary>
		internal static string ToStringValue(object value)
		{
			return Global.DBString(value);
		}

		internal static string ToStringOrEmpty(object value)
		{
			return Global.DBString(value);
		}

		internal static string AsString(object value)
		{
			return Global.DBString(value);
		}

		/// <summary>
		/// Like ToStringValue, but no value and "" both give null.
		/// </summary>
		internal static string ToStringOrNull(object value)
		{
			var text = Global.DBString(value);
			return text.Length == 0 ? null : text;
		}

		internal static bool ToBoolean(object value)
		{
			return Global.DBBool(value);
		}

		internal static bool ToBool(object value)
		{
			return Global.DBBool(value);
		}

		internal static bool AsBoolean(object value)
		{
			return Global.DBBool(value);
		}

		internal static int ToInt32(object value)
		{
			return Global.DBInt(value);
		}

		internal static int ToInteger(object value)
		{
			return Global.DBInt(value);
		}

		internal static int AsInt(object value)
		{
			return Global.DBInt(value);
		}

		/// <summary>
		/// Whole numbers only: "320" gives 320, "3.5" or "abc" give 0.
		/// </summary>
		internal static int IntTryParse(string value)
		{
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		internal static long ToInt64(object value)
		{
			return Global.DBLong(value);
		}

		internal static ulong ToUInt64(object value)
		{
			return Global.DBULong(value);
		}

		internal static double ToDouble(object value)
		{
			return Global.DBDouble(value);
		}

		internal static double? ToNullableDouble(object value)
		{
			return Global.DBDoubleNull(value);
		}

		internal static float AsFloat(object value)
		{
			return (float)Global.DBDouble(value);
		}

		internal static Guid ToGuid(object value)
		{
			return Global.DBGuid(value);
		}

		internal static Guid AsGuid(object value)
		{
			return Global.DBGuid(value);
		}

		internal static Guid? ToNullableGuid(object value)
		{
			return Global.DBGuidNull(value);
		}

		internal static Guid? AsNullableGuid(object value)
		{
			return Global.DBGuidNull(value);
		}

		internal static DateTime ToDateTime(object value)
		{
			return Global.DBDateTime(value);
		}

		internal static DateTime? ToNullableDateTime(object value)
		{
			return Global.DBDateTimeNull(value);
		}

		internal static DateTimeOffset ToDateTimeOffset(object value)
		{
			return Global.DBDateTimeOffset(value);
		}

		/// <summary>
		/// The row's value for the column, or null when the row, the column or the value is missing.
		/// </summary>
		internal static object GetValue(DataRow row, string column)
		{
			if (row == null || string.IsNullOrEmpty(column) || !row.Table.Columns.Contains(column))
			{
				return null;
			}
			return Global.DBObjectNull(row[column]);
		}
	}
}
