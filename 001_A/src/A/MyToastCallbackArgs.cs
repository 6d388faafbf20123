/*
 * Event data pairing a numeric level with a message string.
 */
namespace A
{

    internal sealed class MyToastCallbackArgs : System.EventArgs
	{
		#region Public Properties

        public int Level {get;set; }
        public string Message { get; set; }

        #endregion
	}
}
