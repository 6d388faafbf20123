/*
 * Holds per-instance state for a generic item list: Items plus two thread-safe maps keyed by int,
 * one to another int and one to a view. The maps start empty and can be read and written from
 * several threads.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace A
{
	sealed class YEC<T0> {

		#region Fields

		internal IList<T0> Items;
		//non static because we could rerender the same object in different layouts
		internal System.Collections.Concurrent.ConcurrentDictionary<int, int> Positions = new System.Collections.Concurrent.ConcurrentDictionary<int, int>();
        /// <summary>
        /// Views are held only through weak references, so an entry does not keep its view from
        /// being collected, and TryGetTarget can fail.
        /// </summary>
        internal System.Collections.Concurrent.ConcurrentDictionary<int, System.WeakReference<View>> Views = 
            new System.Collections.Concurrent.ConcurrentDictionary<int, System.WeakReference<View>>();

		#endregion
	}
}
