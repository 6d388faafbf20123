/*
 * Declares a callback shape that receives a typed result, raw output bytes and an exception.
 */
namespace A
{
    using System;

    delegate void IIB<T>(T result, byte[] output, Exception ex);
}
