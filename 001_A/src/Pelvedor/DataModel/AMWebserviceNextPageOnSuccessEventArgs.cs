/*
 * Success arguments for a paged web service call. They add to the inherited result DataSet a flag
 * telling whether more pages remain to fetch.
 */
using System.Data;

namespace Pelvedor.DataModel;

internal class AMWebserviceNextPageOnSuccessEventArgs : AMWebserviceOnSuccessEventArgs
{
	#region Public, instance properties.
	internal bool HasMoreData
	{
		get;
		private set;
	}
    #endregion // Public, instance properties.

    #region Constructors and destructor.
    internal AMWebserviceNextPageOnSuccessEventArgs(DataSet resultData, bool hasMoreData)
		: base(resultData)
	{
		HasMoreData = hasMoreData;
    }
    #endregion // Constructors and destructor.
}
