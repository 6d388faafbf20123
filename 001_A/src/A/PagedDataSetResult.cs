/*
 * Success event arguments for a paged request. The base class holds the returned data set, and a
 * flag set in the constructor reports whether more data is available.
 */
using System.Data;

namespace A
{
    internal sealed class PagedDataSetResult : Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs
    {
        private bool hasMoreData;

        internal PagedDataSetResult(DataSet dataSet, bool hasMoreData) : base(dataSet)
        {
            HasMoreData = hasMoreData;
        }

        internal bool HasMoreData
        {
            get { return hasMoreData; }
            private set { hasMoreData = value; }
        }
    }
}
