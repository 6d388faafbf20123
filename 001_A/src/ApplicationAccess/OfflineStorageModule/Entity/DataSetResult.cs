using System.Data;

namespace ApplicationAccess.OfflineStorageModule.Entity {
  /// <summary>
  /// The tables an offline storage query answered with; subclasses add what they know about the
  /// answer (such as whether more pages follow).
  /// </summary>
  internal class DataSetResult {
    private DataSet _ResultData;

    internal DataSetResult(DataSet resultData) {
      ResultData = resultData;
    }

    internal DataSet ResultData {
      get { return _ResultData; }
      private set { _ResultData = value; }
    }
  }
}
