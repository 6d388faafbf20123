// Stand-in for Mono.Android's Android.Preferences.PreferenceManager: the app's default shared preferences.
using Android.Content;

namespace Android.Preferences
{
	public partial class PreferenceManager : Java.Lang.Object
	{
		PreferenceManager()
		{
		}

		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
		}
	}
}
