/*
 * Void delegate with one object parameter, the same shape as DPT.
 */
using System;

namespace A
{
    internal delegate void YST(Object exceptionObject);
}
