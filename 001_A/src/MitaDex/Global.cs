using System;
using System.Data;
using System.Globalization;

namespace MitaDex
{
	/// <summary>
	/// Reads values that come from datasets, settings and JSON: null and DBNull become the type's
	/// empty value (or null for the Null variants), text is parsed with the invariant culture, and
	/// a value that cannot be read becomes the empty value too. Every reader is also an extension
	/// on object, so "value.DBString()" and "Global.DBString(value)" are the same.
	/// </summary>
	internal static partial class Global
	{
		static bool IsEmpty(object value)
		{
			return value == null || value is DBNull;
		}

		static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
		}

		internal static string DBString(this object value)
		{
			if (IsEmpty(value))
			{
				return string.Empty;
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal static object DBObjectNull(this object value)
		{
			return IsEmpty(value) ? null : value;
		}

		/// <summary>
		/// "true"/"false" in any case, or a number where anything but zero is true.
		/// </summary>
		internal static bool StringToBool(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}
			bool result;
			if (bool.TryParse(value.Trim(), out result))
			{
				return result;
			}
			double number;
			return double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number != 0;
		}

		/// <summary>
		/// As StringToBool, with the given value for an empty or missing text.
		/// </summary>
		internal static bool StringToBool(this string value, bool defaultValue)
		{
			return string.IsNullOrWhiteSpace(value) ? defaultValue : StringToBool(value);
		}

		internal static bool DBBool(this object value)
		{
			if (IsEmpty(value))
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is string)
			{
				return StringToBool((string)value);
			}
			try
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			catch (Exception)
			{
				return StringToBool(Text(value));
			}
		}

		internal static int? DBIntNull(this object value)
		{
			var number = DBDoubleNull(value);
			if (!number.HasValue || number.Value > int.MaxValue || number.Value < int.MinValue)
			{
				return null;
			}
			return (int)Math.Round(number.Value);
		}

		internal static int DBInt(this object value)
		{
			return DBIntNull(value) ?? 0;
		}

		internal static long DBLong(this object value)
		{
			if (IsEmpty(value))
			{
				return 0;
			}
			long result;
			if (value is long)
			{
				return (long)value;
			}
			if (long.TryParse(Text(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			var number = DBDoubleNull(value);
			return number.HasValue && number.Value <= long.MaxValue && number.Value >= long.MinValue ? (long)number.Value : 0;
		}

		/// <summary>
		/// A server timestamp arrives either as a number or as the eight bytes of a rowversion,
		/// highest byte first.
		/// </summary>
		internal static ulong DBULong(this object value)
		{
			if (IsEmpty(value))
			{
				return 0;
			}
			var bytes = value as byte[];
			if (bytes != null)
			{
				ulong stamp = 0;
				foreach (var b in bytes)
				{
					stamp = (stamp << 8) | b;
				}
				return stamp;
			}
			if (value is ulong)
			{
				return (ulong)value;
			}
			ulong result;
			if (ulong.TryParse(Text(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			var number = DBDoubleNull(value);
			return number.HasValue && number.Value >= 0 && number.Value <= ulong.MaxValue ? (ulong)number.Value : 0;
		}

		internal static double? DBDoubleNull(this object value)
		{
			if (IsEmpty(value))
			{
				return null;
			}
			if (value is string || !(value is IConvertible))
			{
				double result;
				return double.TryParse(Text(value), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : null;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			try
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}

		internal static double DBDouble(this object value)
		{
			return DBDoubleNull(value) ?? 0d;
		}

		internal static Guid? DBGuidNull(this object value)
		{
			if (IsEmpty(value))
			{
				return null;
			}
			if (value is Guid)
			{
				return (Guid)value;
			}
			Guid result;
			return Guid.TryParse(Text(value), out result) ? result : null;
		}

		internal static Guid DBGuid(this object value)
		{
			return DBGuidNull(value) ?? Guid.Empty;
		}

		internal static DateTime? DBDateTimeNull(this object value)
		{
			if (IsEmpty(value))
			{
				return null;
			}
			if (value is DateTime)
			{
				return (DateTime)value;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).DateTime;
			}
			DateTime result;
			var text = Text(value);
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
				|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
			{
				return result;
			}
			return null;
		}

		internal static DateTime DBDateTime(this object value)
		{
			return DBDateTimeNull(value) ?? DateTime.MinValue;
		}

		internal static DateTimeOffset? DBDateTimeOffsetNull(this object value)
		{
			if (IsEmpty(value))
			{
				return null;
			}
			if (value is DateTimeOffset)
			{
				return (DateTimeOffset)value;
			}
			if (value is DateTime)
			{
				return new DateTimeOffset((DateTime)value);
			}
			DateTimeOffset result;
			var text = Text(value);
			if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
				|| DateTimeOffset.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
			{
				return result;
			}
			return null;
		}

		internal static DateTimeOffset DBDateTimeOffset(this object value)
		{
			return DBDateTimeOffsetNull(value) ?? DateTimeOffset.MinValue;
		}

		/// <summary>
		/// The first row of the named table, or null when the set, the table or its rows are missing.
		/// </summary>
		internal static DataRow FirstRow(DataSet data, string table)
		{
			if (data == null || string.IsNullOrEmpty(table) || !data.Tables.Contains(table))
			{
				return null;
			}
			return FirstRow(data.Tables[table]);
		}

		internal static DataRow FirstRow(this DataTable table)
		{
			return table == null || table.Rows.Count == 0 ? null : table.Rows[0];
		}

		/// <summary>
		/// The value of the first of the given fields that the row's table has, or null. The fields
		/// are alternatives, e.g. ("TimestampStructure", "Timestamp") reads the older name when the
		/// newer one is absent.
		/// </summary>
		internal static object FirstField(this DataRow row, params string[] fields)
		{
			if (row == null || fields == null)
			{
				return null;
			}
			foreach (var field in fields)
			{
				if (row.Table.Columns.Contains(field))
				{
					return row[field];
				}
			}
			return null;
		}

		internal static object FirstField(this DataTable FieldTable, params string[] fields)
		{
			return FirstField(FirstRow(FieldTable), fields);
		}

		internal static object FirstField(this DataSet data, string table, params string[] fields)
		{
			return FirstField(FirstRow(data, table), fields);
		}
	}
}
