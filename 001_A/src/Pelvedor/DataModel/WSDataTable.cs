/*
 * A web-service table type that adds only a settable Path string to AMDataTable.
 */
namespace Pelvedor.DataModel
{
	internal class WSDataTable : AMDataTable
	{
		#region Properties

		internal string Path { get; set; }

		#endregion

		#region Constructors

		public WSDataTable()
			: base()
		{

		}

		#endregion
	}
}
