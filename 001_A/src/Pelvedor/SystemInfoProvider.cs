/*
 * Provides device facts and a string settings store backed by the default Android shared
 * preferences. Startup copies the model, OS version, country and language into SystemInfo and
 * derives the metric flag from the country. Settings are saved and read by name. The screen size
 * is reported with width and height swapped in landscape.
 */
using System;
using Android.Content;

namespace Pelvedor
{
    internal class SystemInfoProvider : ISystemInfoProvider
    {
        private ISharedPreferences prefs;

        public SystemInfoProvider()
        {
            if (prefs == null)
            {
                // The preferences are opened once per instance, in the constructor, and are used
                // by all the setting methods.
                prefs = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Application.MainContext);
            }
        }

        public string DeviceID { get; private set; }

        public void Startup()
        {
            try
            {
                SystemInfo.DeviceName = global::Android.OS.Build.Model;
                SystemInfo.PlatformOS = "Android " + global::Android.OS.Build.VERSION.Release;
                SystemInfo.Country = Application.MainContext.Resources.Configuration.Locale.Country;
                SystemInfo.Language = L.Language;
                Console.WriteLine(SystemInfo.Country);

                // Any country not listed is treated as metric.
                switch (SystemInfo.Country)
                {
                    case "US": // us
                    case "LR": // liberia
                    case "MM": // burma
                        SystemInfo.UsesMetricSystem = false;
                        break;
                    default:
                        SystemInfo.UsesMetricSystem = true;
                        break;
                }

            }
            catch (Exception ex)
            {
                // A failure in any step is logged and the rest of Startup is skipped; fields set
                // before the failure keep their values.
                Log.Error("Error while getting device information: {0}", ex);
            }
        }

        /// <summary>
        /// Empty names are ignored, and a null value removes the key instead of storing it. Commit
        /// writes the change synchronously.
        /// </summary>
        public void SaveSetting(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var edit = prefs.Edit();

            if (value == null)
            {
                edit.Remove(name);
            }
            else
            {
                edit.PutString(name, value);
            }

            edit.Commit();
        }

        /// <summary>
        /// Returns null for an empty name, and an empty string when the key is missing.
        /// </summary>
        public string LoadSetting(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            return prefs.GetString(name, string.Empty);
        }

        /// <summary>
        /// A stored empty string also yields the default, because missing and empty values look the
        /// same to this overload.
        /// </summary>
        public string LoadSetting(string name, string defaultValue)
        {
            var v = LoadSetting(name);

            if (string.IsNullOrEmpty(v))
            {
                return defaultValue;
            }

            return v;
        }

        /// <summary>
        /// Both folders resolve to the same Personal folder.
        /// </summary>
        public string CacheFolder => global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal);

        public string DataFolder => global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal);

        /// <summary>
        /// Reports the size as portrait values. A landscape screen with display metrics of 1920
        /// wide by 1080 high is returned as width 1080 and height 1920. On failure, both values
        /// stay 0.
        /// </summary>
        public void ScreenResolution(out int width, out int height)
        {
            height = 0;
            width = 0;

            try
            {
                if (Application.MainContext.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape)
                {
                    // Yes... in this case, we need to swap the two.
                    width = Application.MainContext.Resources.DisplayMetrics.HeightPixels;
                    height = Application.MainContext.Resources.DisplayMetrics.WidthPixels;
                }
                else
                {
                    height = Application.MainContext.Resources.DisplayMetrics.HeightPixels;
                    width = Application.MainContext.Resources.DisplayMetrics.WidthPixels;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error while getting device resolution: {0}", ex);
            }
        }
    }
}
