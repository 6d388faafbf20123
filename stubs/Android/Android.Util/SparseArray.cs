// Stand-in for Mono.Android's Android.Util.SparseArray: objects by int key, in key order (a view's saved state).
using System.Collections.Generic;

namespace Android.Util
{
	public partial class SparseArray : Java.Lang.Object
	{
		readonly SortedDictionary<int, Java.Lang.Object> values = new SortedDictionary<int, Java.Lang.Object>();

		public SparseArray()
		{
		}

		public Java.Lang.Object Get(int key)
		{
			Java.Lang.Object value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public void Put(int key, Java.Lang.Object value)
		{
			values[key] = value;
		}

		public void Remove(int key)
		{
			values.Remove(key);
		}

		public int Size()
		{
			return values.Count;
		}
	}
}
