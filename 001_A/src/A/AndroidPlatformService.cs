/*
 * Gives Android device details, string preferences, folder paths and the portrait screen size
 * through QWJ. The constructor opens the default shared preferences of AD.W once, and U writes
 * keys into that store while both C overloads read them. T copies model, OS version, country and
 * language into static VET properties and derives VET.NJ from the country. Z reports the screen
 * size as if the device were in portrait.
 */
using System;
using Pelvedor;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.OS;
using Android.Graphics;
using Android.App;
using System.IO;
using Android.Content.PM;
using Path = System.IO.Path;
using Android.Preferences;

#pragma warning disable 0169, 0414, 0618
namespace A
{
	/// <summary>
	/// Android-specific platform service: device information, preferences and folders.
	/// </summary>
    internal sealed class AndroidPlatformService : QWJ
    {
        /// <summary>
        /// Opened by the constructor and used by U and both C overloads.
        /// </summary>
        private Android.Content.ISharedPreferences preferences;

        private string deviceId;
        
        public AndroidPlatformService()
            : base()
        {
            if(preferences == null)
                preferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(AD.W);
        }
        
        public string DeviceID
        {
            get
            {
                return deviceId;
            }
            private set
            {
                deviceId = value;
            }
        }
        
        /// <summary>
        /// PET.V logs any exception and it is swallowed. VET values assigned before the failure
        /// stay set, and VET.NJ may keep its earlier value.
        /// </summary>
        public void T()
        {
            try
            {
                VET.DeviceName = Android.OS.Build.Model;
                VET.PlatformOS = string.Concat(BWU.J(154605), Android.OS.Build.VERSION.Release);
                VET.Country = AD.W.Resources.Configuration.Locale.Country;
                VET.Language = IZT.U;
                System.Console.WriteLine(VET.Country);
				string country = VET.Country;
				// The country must equal one of three constants exactly. Any other value, null
				// included, sets VET.NJ to true.
				if (country != null && (country == BWU.J(154622) || country == BWU.J(154627) || country == BWU.J(154632)))
				{
					VET.NJ = false;
				}
				else
				{
					VET.NJ = true;
				}
            }
            catch (System.Exception ex)
            {
                PET.V(BWU.J(154637), new object[]{ex});
            }
        }
        
        /// <summary>
        /// An empty or null key is ignored. A null value removes the key instead of storing null.
        /// Commit writes the change synchronously before returning.
        /// </summary>
        public void U(string key, string value)
        {
            if(string.IsNullOrEmpty(key))
                return;
            Android.Content.ISharedPreferencesEditor editor = preferences.Edit();
            if(value == null)
            {
                editor.Remove(key);
            }
            else
            {
                editor.PutString(key, value);
            }
            editor.Commit();
        }
        
        /// <summary>
        /// A missing key returns an empty string, not null; only an empty or null key returns null.
        /// </summary>
        public string C(string key)
        {
            if(string.IsNullOrEmpty(key))
                return null;
            return preferences.GetString(key, string.Empty);
        }
        
        /// <summary>
        /// A missing key and an empty stored value both fall back to defaultValue.
        /// </summary>
        public string C(string key, string defaultValue)
        {
            string value = C(key);
            if(string.IsNullOrEmpty(value))
                return defaultValue;
            return value;
        }
        
        /// <summary>
        /// D and W both return the Personal folder, so they yield the same path.
        /// </summary>
        public string D
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }
        
        /// <summary>
        /// Local Application data folder
        /// </summary>
        /// <value>The path of the folder.</value>
        
        public string W
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }
        
        /// <summary>
        /// Both outputs start at 0, so a caught exception leaves the caller with 0 by 0.
        /// </summary>
        public void Z(out int portraitWidth, out int portraitHeight)
        {
            portraitHeight = 0;
            portraitWidth = 0;
            try
            {
                // In landscape the display sizes are swapped. A 1920 by 1080 landscape display
                // reports width 1080 and height 1920.
                if(AD.W.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    portraitWidth = AD.W.Resources.DisplayMetrics.HeightPixels;
                    portraitHeight = AD.W.Resources.DisplayMetrics.WidthPixels;
                }
                else
                {
                    portraitHeight = AD.W.Resources.DisplayMetrics.HeightPixels;
                    portraitWidth = AD.W.Resources.DisplayMetrics.WidthPixels;
                }
            }
            catch (System.Exception ex)
            {
                PET.V(BWU.J(154724), new object[]{ex});
            }
        }
    }
}
