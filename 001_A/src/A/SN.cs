using System.Data;
using System.IO;

namespace A
{
	/// <summary>
	/// The binary data-set streams under the name that copies in this folder (KSL, AppEngine, IPN, WebserviceDataProvider) give
	/// <see cref="global::MitaDex.DataStreamConverter"/>: U with a data set or table first writes it to the stream
	/// (DataTableToStream), U with the stream first reads the stream into it (StreamToDataTable).
	/// </summary>
	internal static class SN
	{
		internal static void U(DataSet dataSet, Stream output, bool keepOpen = false)
		{
			global::MitaDex.DataStreamConverter.DataTableToStream(dataSet, output, keepOpen);
		}

		internal static void U(DataTable dataTable, Stream output, bool keepOpen = false)
		{
			global::MitaDex.DataStreamConverter.DataTableToStream(dataTable, output, keepOpen);
		}

		internal static void U(Stream input, DataSet dataSet)
		{
			global::MitaDex.DataStreamConverter.StreamToDataTable(input, dataSet);
		}

		internal static void U(Stream input, DataTable dataTable)
		{
			global::MitaDex.DataStreamConverter.StreamToDataTable(input, dataTable);
		}
	}
}
