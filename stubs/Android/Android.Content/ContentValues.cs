// Stand-in for Mono.Android's Android.Content.ContentValues: column values of one row.
using System.Collections.Generic;

namespace Android.Content
{
	public sealed partial class ContentValues : Java.Lang.Object
	{
		readonly Dictionary<string, object> values;

		public ContentValues()
		{
			values = new Dictionary<string, object>();
		}

		public ContentValues(int size)
		{
			values = new Dictionary<string, object>(size);
		}

		public void Put(string key, string value) { values[key] = value; }
		public void Put(string key, int value) { values[key] = value; }
		public void Put(string key, long value) { values[key] = value; }

		internal IReadOnlyDictionary<string, object> Values
		{
			get { return values; }
		}
	}
}
