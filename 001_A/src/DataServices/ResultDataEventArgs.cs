/*
 * Carries a result DataSet to event handlers; the set is fixed once constructed.
 */
using System.Data;
using System;

namespace DataServices {
    class ResultDataEventArgs : EventArgs {
        DataSet resultData;
        /// <summary>
        /// A null DataSet is stored as given, without any check.
        /// </summary>
        internal ResultDataEventArgs(DataSet resultData) {
            ResultData = resultData;
        }
        internal DataSet ResultData { get { return resultData; } private set { resultData = value; } }
    }
}
