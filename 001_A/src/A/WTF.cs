using System;

namespace A
{
	/// <summary>
	/// DQF's fetch step: the framework's PerformRequestDelegate in this folder's copy of ExternalRequest. The
	/// handler is given a callback that takes either the data or an error.
	/// </summary>
	internal delegate void WTF<TData>(Action<TData, Exception> onCompleted);
}
