/*
 * Progress event data holding a percentage and an optional message; both are set once in the
 * constructor and are read-only afterwards.
 */
using System;

namespace ApplicationAccess.OfflineStorageModule.Entity {
  internal sealed class ProgressChangedEventArgs : EventArgs {
    private int _Percentage;
    private string _Message;

    /// <summary>
    /// Chains to the two-argument form, so Message is empty rather than null.
    /// </summary>
    public ProgressChangedEventArgs(int percentage)
      : this(percentage, string.Empty) {
    }
    public ProgressChangedEventArgs(int percentage, string message) {
      // The percentage is stored as given, with no check that it lies between 0 and 100.
      Percentage = percentage;
      Message = message;
    }

    #region Internal Properties
    internal int Percentage {
      get { return _Percentage; }
      private set { _Percentage = value; }
    }
    internal string Message {
      get { return _Message; }
      private set { _Message = value; }
    }
    #endregion
  }
}
