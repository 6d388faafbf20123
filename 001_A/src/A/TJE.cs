/*
 * Delegate that receives a callback taking an H result and an Exception.
 */
using System;

namespace A
{
    internal delegate void TJE<H>(Action<H, Exception> onCompleted);
}
