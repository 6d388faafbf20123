using global::Android.Content.PM;

namespace Pelvedor
{
	/// <summary>
	/// Constants shared by the screens' activity attributes.
	/// </summary>
	static class Consts
	{
		/// <summary>
		/// The configuration changes a screen handles itself instead of being recreated, as the other
		/// activities of the app declare them.
		/// </summary>
		internal const ConfigChanges ScreenConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize;
	}
}
