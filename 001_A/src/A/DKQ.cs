/*
 * Delegate type for an operation that reports TResult or an Exception through one callback.
 */
using System;
namespace A {
    delegate void AsyncOperation<TResult> (Action<TResult, Exception> onCompleted);
}
