// Stand-in for Mono.Android's Android.OS.Bundle: typed values by key, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
	public sealed partial class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public Bundle(Bundle b)
		{
			if (b != null)
				PutAll(b);
		}

		public int Size()
		{
			return values.Count;
		}

		public bool IsEmpty
		{
			get { return values.Count == 0; }
		}

		public bool ContainsKey(string key)
		{
			return key != null && values.ContainsKey(key);
		}

		public ICollection<string> KeySet()
		{
			return values.Keys.ToList();
		}

		public Java.Lang.Object Get(string key)
		{
			return Find<object>(key) switch
			{
				null => null,
				Java.Lang.Object o => o,
				string s => new Java.Lang.String(s),
				int i => new Java.Lang.Integer(i),
				string[] items => new Java.Lang.String(string.Join(",", items)),
				var other => new Java.Lang.String(Convert.ToString(other, System.Globalization.CultureInfo.InvariantCulture)),
			};
		}

		public void Remove(string key)
		{
			if (key != null)
				values.Remove(key);
		}

		public void Clear()
		{
			values.Clear();
		}

		public void PutAll(Bundle bundle)
		{
			foreach (var pair in bundle.values)
				values[pair.Key] = pair.Value;
		}

		public void SetClassLoader(Java.Lang.ClassLoader loader)
		{
		}

		T Find<T>(string key)
		{
			return key != null && values.TryGetValue(key, out var v) && v is T t ? t : default(T);
		}

		T Find<T>(string key, T defaultValue) where T : struct
		{
			return key != null && values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		}

		void Put(string key, object value)
		{
			values[key ?? string.Empty] = value;
		}

		public void PutBundle(string key, Bundle value) { Put(key, value); }

		public void PutString(string key, string value) { Put(key, value); }
		public string GetString(string key) { return Find<string>(key); }
		public string GetString(string key, string defaultValue) { return Find<string>(key) ?? defaultValue; }

		public void PutInt(string key, int value) { Put(key, value); }
		public int GetInt(string key) { return Find(key, 0); }
		public int GetInt(string key, int defaultValue) { return Find(key, defaultValue); }

		public void PutLong(string key, long value) { Put(key, value); }
		public long GetLong(string key) { return Find(key, 0L); }
		public long GetLong(string key, long defaultValue) { return Find(key, defaultValue); }

		public void PutBoolean(string key, bool value) { Put(key, value); }
		public bool GetBoolean(string key) { return Find(key, false); }
		public bool GetBoolean(string key, bool defaultValue) { return Find(key, defaultValue); }

		public void PutFloat(string key, float value) { Put(key, value); }
		public float GetFloat(string key) { return Find(key, 0f); }
		public float GetFloat(string key, float defaultValue) { return Find(key, defaultValue); }

		public void PutDouble(string key, double value) { Put(key, value); }
		public double GetDouble(string key) { return Find(key, 0d); }
		public double GetDouble(string key, double defaultValue) { return Find(key, defaultValue); }

		public void PutParcelable(string key, IParcelable value) { Put(key, value); }
		public Java.Lang.Object GetParcelable(string key) { return Find<Java.Lang.Object>(key); }

		public void PutParcelableArray(string key, IParcelable[] value) { Put(key, value); }
		public IParcelable[] GetParcelableArray(string key) { return Find<IParcelable[]>(key); }



		public void PutStringArray(string key, string[] value) { Put(key, value); }




		public override string ToString()
		{
			return "Bundle[{" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}]";
		}

		public int DescribeContents()
		{
			return 0;
		}

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			dest.WriteValue(this);
		}
	}
}
