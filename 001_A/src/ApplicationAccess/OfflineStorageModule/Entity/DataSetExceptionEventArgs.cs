/*
 * Wraps an exception as event data; the constructor stores it once and handlers can only read it.
 */
using System;

namespace ApplicationAccess.OfflineStorageModule.Entity {
  internal sealed class DataSetExceptionEventArgs : EventArgs {
    private Exception _Exception;

    #region Constructors
    internal DataSetExceptionEventArgs(Exception exception) {
      Exception = exception;
    }
    #endregion

    #region Internal Properties
    /// <summary>
    /// Read-only outside the class; the stored value is passed through unchecked, so it may be
    /// null.
    /// </summary>
    internal Exception Exception {
      get { return _Exception; }
      private set { _Exception = value; }
    }
    #endregion
  }
}
