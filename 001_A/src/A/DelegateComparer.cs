/*
 * Adapts a comparison delegate, such as one from AMDataField.GetCompareFunction, to
 * IComparer<object>; Compare forwards both arguments to it unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace A
{
    internal sealed class DelegateComparer : IComparer<object>
    {
        private Func<object, object, int> compare;
        public DelegateComparer(Func<object, object, int> compare) 
        {
            this.compare = compare;
        }
        public int Compare(object x, object y)
        {
            return this.compare(x, y);
        }
    }
}
