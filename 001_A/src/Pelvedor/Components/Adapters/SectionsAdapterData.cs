/*
 * Holds shared state for a sectioned adapter. This is the index labels as strings and as Java
 * objects, adapters keyed by string with an int content type each, and int-keyed caches of row and
 * cell heights, views, items, view types and section positions. All of these caches are concurrent
 * dictionaries.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Components.Adapters
{
	internal class SectionsAdapterData
	{
		internal        string[]              indexes;
		internal        Java.Lang.Object[]    javaIndexes;

		internal        ConcurrentDictionary<IAdapter, int>        AdapterContentTypes      = new ConcurrentDictionary<IAdapter,int>();
		internal        ConcurrentDictionary<string, IAdapter>     Adapters                 = new ConcurrentDictionary<string,IAdapter>();
		internal        ConcurrentDictionary<int, int>             RowHeights               = new ConcurrentDictionary<int,int>();
		internal        ConcurrentDictionary<int, int>             CellHeights              = new ConcurrentDictionary<int,int>();
		/// <summary>
		/// Views and Items keep their Android objects reachable for as long as the entries stay in
		/// the dictionaries.
		/// </summary>
		internal        ConcurrentDictionary<int, View>            Views                    = new ConcurrentDictionary<int,View>();
		internal        ConcurrentDictionary<int, Java.Lang.Object>Items                    = new ConcurrentDictionary<int,Java.Lang.Object>();
		internal        ConcurrentDictionary<int, int>             ViewTypes                = new ConcurrentDictionary<int,int>();
		internal        ConcurrentDictionary<int, int>             SectionPositions         = new ConcurrentDictionary<int,int>();
	}
}
