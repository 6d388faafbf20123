/*
 * Operation that takes a callback receiving a result and an Exception.
 */
using System;

namespace A
{
	internal delegate void AsyncOperation<TResult>(Action<TResult, Exception> onCompleted);
}
