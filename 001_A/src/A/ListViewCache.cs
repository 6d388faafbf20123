/*
 * Groups an item list with two thread-safe integer-keyed maps, one to integers and one to weak
 * references to Android views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace A
{
    internal sealed class ListViewCache<T>
    {
        internal IList<T> Items;
        internal System.Collections.Concurrent.ConcurrentDictionary<Int32, Int32> PositionMap;
        internal System.Collections.Concurrent.ConcurrentDictionary<Int32, WeakReference<Android.Views.View>> ViewReferences;

        /// <summary>
        /// Only the two maps are created; Items stays null until assigned.
        /// </summary>
        public ListViewCache()
        {
            PositionMap = new System.Collections.Concurrent.ConcurrentDictionary<Int32, Int32>();
            ViewReferences = new System.Collections.Concurrent.ConcurrentDictionary<Int32, WeakReference<Android.Views.View>>();
        }
    }
}
