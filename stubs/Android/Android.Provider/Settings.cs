// Stand-in for Mono.Android's Android.Provider.Settings: the actions of the system settings screens that the app opens.
namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
	}
}
