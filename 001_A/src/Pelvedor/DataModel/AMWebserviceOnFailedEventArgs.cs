/*
 * Failure arguments for a web service call. They carry the exception that ended the call, stored
 * exactly as passed to the constructor.
 */
using System;

namespace Pelvedor.DataModel
{
	internal class AMWebserviceOnFailedEventArgs : EventArgs
	{
		#region Public, instance properties.
		internal Exception Exception
		{
			get;
			private set;
		}
		#endregion // Public, instance properties.

		#region Constructors and destructor.
		internal AMWebserviceOnFailedEventArgs(Exception exception)
		{
			Exception = exception;
		}
		#endregion // Constructors and destructor.
	}
}
