using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The outcome of an external web call: the response text, or the error that stopped it, or
	/// Cancelled when the call was put aside (for example to be retried once online), in which
	/// case both Result and Error are null.
	/// </summary>
	internal class ExternalWebCallResult
	{
		internal ExternalWebCallResult(object call)
		{
			Call = call;
		}

		/// <summary>
		/// The call (or its arguments) that this is the result of.
		/// </summary>
		internal object Call { get; private set; }

		internal string Result { get; set; }

		internal Exception Error { get; set; }

		internal bool Cancelled { get; set; }
	}
}
