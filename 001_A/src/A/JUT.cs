using System.Data;
using System.IO;

namespace A
{
	/// <summary>
	/// The binary data-set streams under the name that copies in this folder (WZT, LOT.2) give
	/// <see cref="global::MitaDex.DataStreamConverter"/>: Y with a data set or table first writes it to the stream
	/// (DataTableToStream), Y with the stream first reads the stream into it (StreamToDataTable).
	/// </summary>
	internal static class JUT
	{
		internal static void Y(DataSet dataSet, Stream output, bool keepOpen = false)
		{
			global::MitaDex.DataStreamConverter.DataTableToStream(dataSet, output, keepOpen);
		}

		internal static void Y(DataTable dataTable, Stream output, bool keepOpen = false)
		{
			global::MitaDex.DataStreamConverter.DataTableToStream(dataTable, output, keepOpen);
		}

		internal static void Y(Stream input, DataSet dataSet)
		{
			global::MitaDex.DataStreamConverter.StreamToDataTable(input, dataSet);
		}

		internal static void Y(Stream input, DataTable dataTable)
		{
			global::MitaDex.DataStreamConverter.StreamToDataTable(input, dataTable);
		}
	}
}
