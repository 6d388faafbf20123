/*
 * Wraps a returned DataSet in success event arguments and adds a more-data flag that only the
 * constructor sets.
 */
using System.Data;

namespace A
{
	internal sealed class KCD : Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs
	{
		private bool _hasMoreData;

		internal KCD(DataSet data, bool hasMoreData) : base(data)
		{
			HasMoreData = hasMoreData;
		}

		internal bool HasMoreData
		{
			get => _hasMoreData;
			private set => _hasMoreData = value;
		}

	}
}
