/*
 * Delegate that starts work and reports a result or exception through a callback.
 */
using System;

namespace A
{
	internal delegate void DSB<TResult>(Action<TResult, Exception> onCompleted);
}
