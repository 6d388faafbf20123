using System.Data;
using System.IO;
using MitaDex;

namespace A
{
	/// <summary>
	/// MitaDex.DataStreamConverter's table streaming under the one name, I, that copies of the framework in
	/// this folder give to both directions: a table or set and a stream write the table (DataTableToStream,
	/// the flag keeps the stream open), a stream and a table or set read it back (StreamToDataTable).
	/// </summary>
	internal static class BZB
	{
		internal static void I(DataSet dataSet, Stream output, bool keepOpen = false)
		{
			DataStreamConverter.DataTableToStream(dataSet, output, keepOpen);
		}

		internal static void I(DataTable table, Stream output, bool keepOpen = false)
		{
			DataStreamConverter.DataTableToStream(table, output, keepOpen);
		}

		internal static void I(Stream input, DataTable table)
		{
			DataStreamConverter.StreamToDataTable(input, table);
		}

		internal static void I(Stream input, DataSet dataSet)
		{
			DataStreamConverter.StreamToDataTable(input, dataSet);
		}
	}
}
