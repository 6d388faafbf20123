/*
 * Pairs a DataSet, handed to the DataSetResult base, with a flag telling whether more data remains
 * beyond this page.
 */
using System.Data;

namespace ApplicationAccess.OfflineStorageModule.Entity {
  internal sealed class PagedDataSet : DataSetResult {
    private bool _HasMoreData;

    #region Constructors
    internal PagedDataSet(DataSet data, bool hasMoreData)
      : base(data) {
      HasMoreData = hasMoreData;
    }
    #endregion

    #region Internal Properties
    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    internal bool HasMoreData {
      get { return _HasMoreData; }
      private set { _HasMoreData = value; }
    }
    #endregion
  }
}
