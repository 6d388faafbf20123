/*
 * Holds two lookups: int keys to fragments, and IntPtr handles to ints.
 */
using System.Collections.Generic;
using System;

namespace Pelvedor.Core.Adapters
{
    internal class AdapterData<TFragment>
    {
        public Dictionary<int, TFragment> Fragments;
        public Dictionary<IntPtr, int> Positions;
    }
}
