/*
 * Adapts a two-argument comparison delegate to IComparer<object>, so a lambda can act as a sort
 * comparer.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal sealed class EWF : IComparer<object>
    {
        /// <summary>
        /// Set by the constructor, and every Compare call forwards to it.
        /// </summary>
        Func<object, object, int> foo = null;

        public EWF(Func<object, object, int> foo)
        {
            this.foo = foo;
        }
        public int Compare(object x, object y)
        {
            return foo(x, y);
        }
    }
}
