/*
 * Completion callback that delivers a typed result, a byte array output and an exception together
 * in one call.
 */
using System;

namespace A
{
    internal delegate void CEO<TResult>(TResult result, byte[] output, Exception ex);
}
