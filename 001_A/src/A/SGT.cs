/*
 * Void delegate that receives a completion callback taking a T and an Exception.
 */
using System;

namespace A
{
    internal delegate void SGT<T>(Action<T, Exception> onCompleted);
}
