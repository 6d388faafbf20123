/*
 * Delegate that receives a result, output bytes and an exception together.
 */
using System;

namespace A
{
    internal delegate void VJE<H>(H result, byte[] output, Exception ex);
}
