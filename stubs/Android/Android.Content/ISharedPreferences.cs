// Stand-in for Mono.Android's Android.Content.ISharedPreferences: typed settings by key.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
	public partial interface ISharedPreferences : IJavaObject
	{
		IDictionary<string, object> All { get; }

		bool Contains(string key);

		string GetString(string key, string defValue);

		int GetInt(string key, int defValue);

		long GetLong(string key, long defValue);

		float GetFloat(string key, float defValue);

		bool GetBoolean(string key, bool defValue);

		ISharedPreferencesEditor Edit();
	}
}
