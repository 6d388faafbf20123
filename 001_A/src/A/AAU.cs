/*
 * Generic holder whose only state is a list exposed through Data.
 */
using System.Collections.Generic;

namespace A
{
    internal sealed class AAU<T0>
    {
        private List<T0> _data;

        internal List<T0> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
