/*
 * Wraps a two-argument delegate as an IComparer<object>, so any comparison function can be used
 * where a comparer is required; Compare returns the delegate's result unchanged.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
    internal sealed class HeaderHackIndexComparer : IComparer<object>
    {
        Func<object, object, int> func;
        public HeaderHackIndexComparer(Func<object, object, int> func)
        {
            this.func = func;
        }
        public int Compare(object x, object y)
        {
            return func(x, y);
        }
    }
}
