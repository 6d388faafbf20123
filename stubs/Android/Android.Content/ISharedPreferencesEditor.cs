// Stand-in for Mono.Android's Android.Content.ISharedPreferencesEditor: changes to settings, kept by Commit or Apply.
using Android.Runtime;

namespace Android.Content
{
	public partial interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);

		ISharedPreferencesEditor PutInt(string key, int value);

		ISharedPreferencesEditor PutLong(string key, long value);

		ISharedPreferencesEditor PutFloat(string key, float value);

		ISharedPreferencesEditor PutBoolean(string key, bool value);

		ISharedPreferencesEditor Remove(string key);

		ISharedPreferencesEditor Clear();

		bool Commit();

		void Apply();
	}
}
