/*
 * Holds state for a list as plain fields with no logic of its own: two arrays, plus concurrent
 * dictionaries that map adapters, string keys and integers to positions, counts, views and
 * objects.
 */
using System.Collections.Concurrent;
using Android.Views;
using Android.Widget;

namespace A {
    internal sealed class ListState {
        /// <summary>
        /// Keys and Items start out null, because only the dictionaries get initializers.
        /// </summary>
        internal string[] Keys;
        internal Java.Lang.Object[] Items;
        /// <summary>
        /// Each dictionary is built at construction, so these fields are non-null even though the
        /// constructor body is empty.
        /// </summary>
        internal ConcurrentDictionary<IAdapter, int> AdapterPositions = new ConcurrentDictionary<IAdapter, int>();
        internal ConcurrentDictionary<string, IAdapter> AdaptersByKey = new ConcurrentDictionary<string, IAdapter>();
        internal ConcurrentDictionary<int, int> ViewTypes = new ConcurrentDictionary<int, int>();
        internal ConcurrentDictionary<int, int> ItemCounts = new ConcurrentDictionary<int, int>();
        internal ConcurrentDictionary<int, View> ViewsByPosition = new ConcurrentDictionary<int, View>();
        internal ConcurrentDictionary<int, Java.Lang.Object> ObjectsByPosition = new ConcurrentDictionary<int, Java.Lang.Object>();
        internal ConcurrentDictionary<int, int> PositionOffsets = new ConcurrentDictionary<int, int>();
        internal ConcurrentDictionary<int, int> SectionIndexes = new ConcurrentDictionary<int, int>();

        public ListState() {
        }
    }
}
