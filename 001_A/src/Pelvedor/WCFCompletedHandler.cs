using System;

namespace Pelvedor
{
	/// <summary>
	/// Called when a WCF request ends: with its parsed result and the raw response bytes, or with the
	/// exception it failed with.
	/// </summary>
	delegate void WCFCompletedHandler<T>(T result, byte[] output, Exception ex);
}
