/*
 * Holds an item list alongside two concurrent integer-keyed caches, one of heights and one of
 * views.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Database;
using Android.Graphics.Drawables;

namespace Pelvedor.StaticResources.Android.Adapters
{
	sealed class CachedListAdapter<T>
	{
		internal IList<T> DataSet;

		internal ConcurrentDictionary<int, int> CacheHeights = new ConcurrentDictionary<int, int>();
		/// <summary>
		/// Weak references let the garbage collector reclaim a cached view while its entry remains.
		/// </summary>
		internal ConcurrentDictionary<int, WeakReference<View>> CacheViews = new ConcurrentDictionary<int, WeakReference<View>>();
	}
}
