// Part of the app builder's server stand-in (stubs/AppServer): one call of the app as WebCall writes it, a data set
// whose "Parameters" row names the method (methodname) and holds its arguments, whose "Info" row describes the device
// (its user token, device id, app), and whose other tables are the call's data.
using System;
using System.Data;
using System.Globalization;

namespace AppServer
{
	internal sealed class Call
	{
		readonly DataRow parameters;
		readonly DataRow info;

		internal Call(DataSet data)
		{
			Data = data;
			parameters = First(data, "Parameters");
			info = First(data, "Info");
		}

		internal DataSet Data { get; }

		internal string Name => Text("methodname");

		/// <summary>The device's user token (the app's ApplicationUser), or empty.</summary>
		internal Guid Token => ToGuid(Value(info, "userToken")) ?? System.Guid.Empty;

		internal string DeviceId => Value(info, "deviceID") as string ?? string.Empty;

		internal string PushToken => Value(info, "deviceToken") as string ?? string.Empty;

		/// <summary>The app the call is made for: its applicationid argument, else the device's app.</summary>
		internal Guid AppId => Guid("applicationid") ?? ToGuid(Value(info, "applicationId")) ?? System.Guid.Empty;

		internal string Text(string name)
		{
			var value = Value(parameters, name);
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal Guid? Guid(string name) => ToGuid(Value(parameters, name));

		internal int Int(string name) => int.TryParse(Text(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;

		internal ulong ULong(string name) => ulong.TryParse(Text(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var u) ? u : 0;

		internal DateTimeOffset? Date(string name)
		{
			var value = Value(parameters, name);
			if (value is DateTimeOffset offset)
				return offset;
			if (value is DateTime date)
				return new DateTimeOffset(date.ToUniversalTime());
			return DateTimeOffset.TryParse(Text(name), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed) ? parsed : null;
		}

		internal DataTable Table(string name) => Data.Tables.Contains(name) ? Data.Tables[name] : null;

		static DataRow First(DataSet data, string table) => data.Tables.Contains(table) && data.Tables[table].Rows.Count > 0 ? data.Tables[table].Rows[0] : null;

		static object Value(DataRow row, string column)
		{
			if (row == null || !row.Table.Columns.Contains(column) || row[column] is DBNull)
				return null;
			return row[column];
		}

		internal static Guid? ToGuid(object value)
		{
			if (value is Guid guid)
				return guid;
			return System.Guid.TryParse(value as string, out var parsed) ? parsed : null;
		}
	}
}
