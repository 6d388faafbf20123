using System;
using System.ComponentModel;

namespace A.MitaDex.Services.Api
{
	[DesignerCategory ("code")]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode ("System.Web.Services", "4.0.30319.1")]
	internal sealed class GetFileCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		internal GetFileCompletedEventArgs (object[] results, Exception exception, bool cancelled, object userState) :
			base (exception, cancelled, userState)
		{
			this.results = results;
		}

		internal byte[] Result
		{
			get
			{
				RaiseExceptionIfNecessary ();
				return (byte[])results[0];
			}
		}
	}
}
