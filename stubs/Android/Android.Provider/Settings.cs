// Stand-in for Mono.Android's Android.Provider.Settings: the names of the system settings screens.
namespace Android.Provider
{
	public sealed partial class Settings
	{
		public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
	}
}
