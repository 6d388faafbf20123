/*
 * Android side of the operating system service. It reads and writes string settings in the default
 * shared preferences, records device, OS, country and language details into BetterPrefs, and
 * reports screen size and storage folders. The preferences handle is taken from
 * ContextProvider.Current in the constructor, so that context must exist before construction.
 */
using System;
using Valvonix.Signature;
using Android.OS;
using Android.Net;
using Android.App;
using Android.Telephony;
using Android.Provider;
using Android.Content.PM;
using Valvonix.Signature.Droid;
using Android.Preferences;
using Pelvedor;
using Java.Lang;
using Android.Content;
using Pelvedor.IoC;
using A.MitaDex.Mobile;

namespace A.MitaDex.Android
{
	internal sealed class OperatingSystemService: OperatingSystemA
	{
		ISharedPreferences prefMgr;




		public OperatingSystemService ()
		{
			if (prefMgr == null)	prefMgr = PreferenceManager.GetDefaultSharedPreferences(ContextProvider.Current);
		}

		public string DeviceID { get; private set;} 


		public void InitDevice()
		{
			try
			{
				BetterPrefs.DeviceName = global::Android.OS.Build.Model;
				BetterPrefs.PlatformOS = "Android - OS version " + global::Android.OS.Build.VERSION.Release;

				BetterPrefs.Country = ContextProvider.Current.Resources.Configuration.Locale.Country;
				BetterPrefs.Language = Global.Language;
				System.Console.WriteLine(BetterPrefs.Country);
				// Country codes US, UK and GB turn metrics off; any other code, such as "DE" or an
				// empty string, turns them on. An exception is logged, and BetterPrefs values
				// already written stay.
				switch (BetterPrefs.Country)
				{
				case "US" :
				case "UK" :
				case "GB" : BetterPrefs.UseMetrics = false; 
					break;
				default: 
					BetterPrefs.UseMetrics = true; 
					break;

				}
			}
			catch (System.Exception e)
			{
				this.LogError("OperatingSystem.InitDevice {0}", e);

			}
		}


		public void SetPreferenceValue(string preferenceKey, string preferenceValue)
		{
			if (string.IsNullOrEmpty(preferenceKey)) 
				return;

			ISharedPreferencesEditor editor = prefMgr.Edit();
			// A null value removes the key instead of storing it, and an empty key is ignored.
			// Commit writes synchronously.
			if(preferenceValue == null)
			editor.Remove(preferenceKey);
			else
			editor.PutString(preferenceKey, preferenceValue);
			bool b = editor.Commit();
		}

		public string GetPreferenceValue(string preferenceKey)
		{
			if (string.IsNullOrEmpty(preferenceKey)) 
				return null;
			// A missing key gives an empty string; null comes back only for an empty key.
			return prefMgr.GetString(preferenceKey, string.Empty);

		}


		public string GetPreferenceValue(string preferenceKey, string defaultPreferenceValue)
		{
			string str = GetPreferenceValue(preferenceKey);
			// A stored empty string counts as absent, so it also yields the default.
			if (string.IsNullOrEmpty(str)) 
				return defaultPreferenceValue;
			return str;
		}


		public string ProgramDataFolder {
			get { 
				// Both folder properties resolve to the same MyDocuments path.
				return System.Environment.GetFolderPath (System.Environment.SpecialFolder.MyDocuments); 
			}
		}

		public string DocumentsFolder {
			get { 
				return System.Environment.GetFolderPath (System.Environment.SpecialFolder.MyDocuments); 
			}
		}



		public void GetScreenSize(out int width, out int height)
		{
			height = 0;
			width = 0;

			try
			{
				// Sizes are reported in portrait terms: in landscape the metrics are swapped, so
				// 1920x1080 gives width 1080 and height 1920. Both stay 0 if reading the metrics
				// throws.
				if (ContextProvider.Current.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape)
				{
					width = ContextProvider.Current.Resources.DisplayMetrics.HeightPixels;
					height = ContextProvider.Current.Resources.DisplayMetrics.WidthPixels;
				}
				else
				{
					height = ContextProvider.Current.Resources.DisplayMetrics.HeightPixels;
					width = ContextProvider.Current.Resources.DisplayMetrics.WidthPixels;

				}
			}
			catch (System.Exception e)
			{
				this.LogError("OperatingSystem.GetScreenSize {0}",e);
			}
		}
	}
}
