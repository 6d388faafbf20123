/*
 * Declares a void delegate that takes a single object argument.
 */
using System;

namespace A
{
    internal delegate void DPT(Object ex);
}
