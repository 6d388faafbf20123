/*
 * Event data for ProgressChanged: a percentage and a message as plain get/set pairs over private
 * fields, filled from the dialog's latest reported state.
 */
namespace A
{
    internal sealed class MyProgressCallbackArgs : System.EventArgs
    {

        #region Public Properties

        public int Percentage { get { return this.percentage; } set { this.percentage = value; } }
        public string Message { get { return this.message; } set { this.message = value; } }

        #endregion

        #region Private Implementation

        private int percentage;
        private string message;

        #endregion

    }
}
