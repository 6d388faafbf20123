using System;
using System.ComponentModel;

namespace Pelvedor.Core
{
	/// <summary>
	/// Arguments of ServiceCallCompletedEventHandler (Bvx.cs): the generated web service's
	/// completion arguments, error, cancellation and user state.
	/// </summary>
	internal sealed class SVX : AsyncCompletedEventArgs
	{
		internal SVX(Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
		}
	}
}
