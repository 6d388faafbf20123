// Stand-in for .NET Framework's System.Web.Services.Protocols.InvokeCompletedEventArgs: the end of a SOAP call started
// with InvokeAsync: its results, or the error it ended with.
using System.ComponentModel;

namespace System.Web.Services.Protocols
{
	public partial class InvokeCompletedEventArgs : AsyncCompletedEventArgs
	{
		readonly object[] results;

		internal InvokeCompletedEventArgs(object[] results, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
		{
			this.results = results;
		}

		public object[] Results
		{
			get { return results; }
		}
	}
}
