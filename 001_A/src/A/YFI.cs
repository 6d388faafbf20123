/*
 * Adapts a comparison delegate to IComparer<object>, so a lambda can be passed wherever a sorter
 * expects a comparer object.
 */
namespace A
{
    using System;
    using System.Collections.Generic;

    internal sealed class YFI : IComparer<object>
    {
        private Func<object, object, int> comparison;

        public YFI(Func<object, object, int> comparison)
        {
            this.comparison = comparison;
        }

        public int Compare(object x, object y)
        {
            return this.comparison(x, y);
        }
    }
}
