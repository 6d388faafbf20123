namespace A
{
	using System;

	using Android.Content;
	using Android.Graphics;
	using Android.Locations;
	using Android.Net;
	using Android.OS;
	using Android.Provider;
	using Android.Telephony;
	using Android.Views;

	/// <summary>
	/// Device-info stub: settings are not stored, lookups return null or the given default, and
	/// the screen size reports 0 by 0.
	/// </summary>
	internal sealed class EOL : WBF
	{
		public EOL()
		{
		}

		public void D()
		{
		}

		public void C(string key, string value)
		{
		}

		public string Z(string key, string defaultValue)
		{
			return defaultValue;
		}

		public string Z(string key)
		{
			return null;
		}

		public string DeviceID
		{
			get {
				return ConstantStrings.ANDROID;
			}
		}

		/// <summary>
		/// Both paths point to the same personal folder.
		/// </summary>
		public string G
		{
			get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); }
		}

		public string R
		{
			get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); }
		}

		public void J(out int x, out int y)
		{
			x = y = 0;
		}
	}
}
