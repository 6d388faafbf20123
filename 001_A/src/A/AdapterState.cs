/*
 * Pairs a list of items with two thread-safe int-keyed maps: one holding int values, one holding
 * weakly referenced Android views.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Android.Views;

namespace A
{
    sealed class AdapterState<T>
    {
        internal IList<T> Items;
        internal ConcurrentDictionary<int, int> Positions = new ConcurrentDictionary<int, int>();
        internal ConcurrentDictionary<int, WeakReference<View>> Views = new ConcurrentDictionary<int, WeakReference<View>>();
    }
}
