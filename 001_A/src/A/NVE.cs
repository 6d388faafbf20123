using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.Interop;
using Java.Security;
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;

namespace A
{
    sealed class NVE : SVE
    {
        private Android.Content.ISharedPreferences Preferences;

        public NVE() : base()
        {
            // Preferences is always null in a new instance, so this always loads the default
            // preferences from MainContext.
            if (Preferences == null)
                Preferences = PreferenceManager.GetDefaultSharedPreferences(Pelvedor.Application.MainContext);
        }

        string deviceId;
        public string DeviceID
        {
            get { return deviceId; }
            private set { deviceId = value; }
        }

        public void I()
        {
            try
            {
                Pelvedor.SystemInfo.DeviceName = Android.OS.Build.Model;
                // PlatformOS is a fixed GPO.O prefix followed by the OS release string.
                Pelvedor.SystemInfo.PlatformOS = GPO.O(153762) + Android.OS.Build.VERSION.Release;

                Pelvedor.SystemInfo.Country = Pelvedor.Application.MainContext.Resources.Configuration.Locale.Country;
                Pelvedor.SystemInfo.Language = System.L.Language;

                Console.WriteLine(Pelvedor.SystemInfo.Country);

                var country = Pelvedor.SystemInfo.Country;
                // Three country codes turn UsesMetricSystem off; any other country, including null, turns it on.
                if (country != null && (country == GPO.O(153779) || country == GPO.O(153784) || country == GPO.O(153789)))
                    Pelvedor.SystemInfo.UsesMetricSystem = false;
                else
                    Pelvedor.SystemInfo.UsesMetricSystem = true;
            }
            catch (Exception ex)
            {
                QXL.G(GPO.O(153794), ex);
            }
        }

        /// <summary>
        /// An empty or null key is ignored. A null value removes the key instead of storing it, and
        /// Commit writes synchronously before returning.
        /// </summary>
        public void D(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
                return;

            var editor = Preferences.Edit();
            
            if (value == null)
                editor.Remove(key);
            else
                editor.PutString(key, value);
            
            editor.Commit();
        }

        public string V(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            // A missing key reads as an empty string, not null; only an empty or null key gives
            // null.
            return Preferences.GetString(key, string.Empty);
        }

        /// <summary>
        /// A missing key and a stored empty string both fall back to defaultValue, so this overload
        /// never returns an empty string unless defaultValue is one.
        /// </summary>
        public string V(string key, string defaultValue)
        {
            string value = V(key);

            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return value;
        }


        /// <summary>
        /// C and W both return the Personal special folder path.
        /// </summary>
        public string C
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }

        public string W
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// Reports the size as if the device were upright. In landscape the pixel height and width
        /// are swapped; e.g. a 1920x1080 landscape display gives portraitWidth 1080 and
        /// portraitHeight 1920. Both outputs stay 0 if reading the resources throws.
        /// </summary>
        public void N(out int portraitWidth, out int portraitHeight)
        {
            portraitHeight = 0;
            portraitWidth = 0;

            try  
            {
                if (Pelvedor.Application.MainContext.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape) 
                {
                    portraitWidth = Pelvedor.Application.MainContext.Resources.DisplayMetrics.HeightPixels;
                    portraitHeight = Pelvedor.Application.MainContext.Resources.DisplayMetrics.WidthPixels;
                } 
                else 
                {
                    portraitHeight = Pelvedor.Application.MainContext.Resources.DisplayMetrics.HeightPixels;
                    portraitWidth = Pelvedor.Application.MainContext.Resources.DisplayMetrics.WidthPixels;
                }
            } 
            catch (Exception ex)
            {
                QXL.G(GPO.O(153881), ex);
            }
        }
    }

}
