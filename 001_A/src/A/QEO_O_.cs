/*
 * Delegate that is given an Action taking a result and an exception, through which completion is
 * reported.
 */
using System;

namespace A
{
    internal delegate void QEO<TResult>(Action<TResult, Exception> onCompleted);
}
