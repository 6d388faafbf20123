using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// Helpers.
	/// This class contains a set of static helper methods...
	/// </summary>
	static class XEC{
		static ProgressDialog progress;
		static Action media_unready;
		internal static void D(Activity activity, string title, string message) {
			try {

				// The loop climbs to the top-level parent so the dialog attaches to the root
				// activity. If the walk fails, the current activity is used.
				while (activity.Parent != null)
					activity = activity.Parent;
				
			} catch {}

			// progress is assigned on the UI thread, so a D() call made before this runs finds
			// null or an older dialog. The field holds only the latest dialog.
			activity.RunOnUiThread(() => progress = ProgressDialog.Show(activity, title, message, true));
		}

		internal static void D() {
			progress?.Dismiss();
		}

		internal static void SaveReadme(System.IO.Stream stream) {

			try {
				var file = Path.Combine(OKD.CacheFolder, @"file-manual.txt");
				// readme.mime marks a finished write. When both the marker and the file exist, the
				// call keeps the saved file and returns.
				if (File.Exists(Path.Combine(OKD.CacheFolder, "readme.mime"))) {
					if (File.Exists(file)) {
						return;
					}
				}

				Directory.CreateDirectory(Path.GetDirectoryName(file));
				// Creating the file first truncates any leftover content, which OpenOrCreate alone
				// would not do.
				File.Create(file).Close();

				using (var writer = new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite)) {
					Stream input = stream;

					byte[] bytes = new byte[4096];
					int read;
					while ((read = input.Read(bytes, 0, 4 * 1024)) > 0) {
						writer.Write(bytes, 0, read);
					}

					input.Close();
					writer.Close();
				}
				// The marker is written only after a full copy, so an interrupted write leaves no
				// marker.
				File.Create(Path.Combine(OKD.CacheFolder, @"readme.mime")).Close();
			}
			catch (IOException ex) {
				// Running out of space is detected by the message text. The warning delegate is
				// cached so the same instance is passed each time.
				if (ex.Message.ToLower().Contains("no space left on device")) {
					VQ.YB.T(media_unready ?? (media_unready = Q));
				}
			}
			catch (Exception ex) {
				QKD.W(ex);
			}
		}
		/// <summary>
		/// Activities the exists.
		/// This method checks if the activity «target» is installed on the specified context
		/// </summary>
		/// <returns><c>true</c>, if exists, <c>false</c> otherwise.</returns>
		/// <param name="context">Context.</param>
		/// <param name="target">Target.</param>
		internal static bool D(Context context, string target)
		{
			var pm = context.PackageManager;
			var intent = new Intent(target);
			var activities = pm.QueryIntentActivities(intent, 0);
			// Any activity that resolves the target action string counts as a match.
			return activities.Count() >0  ? true: false;
		}

		/// <summary>
		/// Activities the with action exists.
		/// This method checks if the activity with action type «action»  «target» exists on the device taking acount the way android manage actions
		/// </summary>
		/// <returns><c>true</c>, if with action exists was activitied, <c>false</c> otherwise.</returns>
		/// <param name="context">Context.</param>
		/// <param name="target">Target.</param>
		/// <param name="action">Action.</param>
		internal static bool D(Android.Content.Context context, string target, string action) {
            // Only activities that handle text/plain for this action with the default category are
            // checked, and target must equal a package name exactly.
            var intent = new Intent();
			intent.SetType("text/plain");
			intent.SetAction(action);
			var pm = context.PackageManager;
			var activities = pm.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);

			foreach (var activity in activities) {
				var packageName = activity.ActivityInfo.PackageName;

				if (!string.IsNullOrEmpty(packageName)) {

					if (packageName == target) {
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Replaces the new lines with spaces
		/// </summary>
		/// <returns>The new lines with spaces.</returns>
		/// <param name="value">Value.</param>
		internal static string D(string value)
		{
			string result = string.Empty;
			try
			{
				// Every character other than an ASCII letter or digit becomes a space, and
				// whitespace runs then collapse. For example, "a,\n\nb" becomes "a b". A null
				// value throws here and is returned as null.
				result = System.Text.RegularExpressions.Regex.Replace(value, "[^0-9a-z]", " ", RegexOptions.IgnoreCase);
				result = System.Text.RegularExpressions.Regex.Replace(result, @"\s+", " ", RegexOptions.IgnoreCase);
			}
            catch (Exception ex)
            {
                QKD.W("RemoveNewLinesWithSpaces, error on «{0}»", new object[] { ex });
                result = value;
			}

			return result;
		}

		/// <summary>
		/// Gets the media is ready.
		/// Method to check if some device is muonted
		/// </summary>
		/// <value><c>true</c> if this instance is media is ready; otherwise, <c>false</c>.</value>
		internal static bool IsMediaReady {
			get {

				// Only a read-write mount counts; a read-only mount returns false.
				return global::Android.OS.Environment.ExternalStorageState.Equals (global::Android.OS.Environment.MediaMounted);
			}
		}
		/// <summary>
		/// Decodes the URI stream.
		/// This method is capable of decoding uri pointing to a photo and returning an array of bytes
		/// </summary>
		/// <returns>The URI stream.</returns>
		/// <param name="contentResolver">Content resolver.</param>
		/// <param name="selectedImageUri">Selected image URI.</param>
		internal static byte[] D(Android.Content.ContentResolver contentResolver, Android.Net.Uri selectedImageUri)
		{
			// The result is null on any failure, never an empty array.
			byte[] result = null;
			try
			{
				System.IO.Stream input = contentResolver.OpenInputStream(selectedImageUri);

				//we go to ms because if we tried to go throug android stream
				//then we would go into serious troubles
				byte[] buffer = new byte[16384];
				using (var m = new System.IO.MemoryStream())
				{
					int len;
					while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						m.Write(buffer, 0, len);
					}
					
					result = m.ToArray();
				}
			}
			catch (Exception ex)
			{

					QKD.W(ex);
			}
			return result;
        }

        /// <summary>
        /// Present if an APP is running in the device.
        /// </summary>
        /// <param name="context">App context on where is querying</param>
        /// <returns><see cref="True"/> if present, <see cref="False"/> otherwise</returns>
        internal static bool G(Context context) {
            CWD.I("fist are we sure to be still alive?!", context);
            var activityManager = (ActivityManager)context.GetSystemService(Context.ActivityService);
            IEnumerable<ActivityManager.RunningAppProcessInfo> procInfos = activityManager.RunningAppProcesses;
            // A null process list is treated as not running.
            if (procInfos == null) { return false; }
            var appName = context.PackageName;
            foreach (var proInfo in procInfos) {
                // The process name must equal the package name, so other processes of the app do
                // not count.
                if (proInfo.Importance == Importance.Foreground) {
                    // app may be on foreground, but the device may be locked
                    if (proInfo.ProcessName.Equals(appName)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does the recursive iteration through all children of the specified parent.
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <param name="initial">Initial.</param>
        internal static void D(ViewGroup parent, string initial)
        {
            for (int i = 0; i < parent.ChildCount; i++)
            {
                var current = parent.GetChildAt(i);
                // Each child's line becomes the prefix for its own children, so the output nests.
                // With initial "" and three children, the first child logs "    step[0/2], ...".
                var ss=initial + "    step[" + i + "/" + (parent.ChildCount - 1) + "], type: " + current.GetType().FullName + ", value:" + current.ToString();
                var description = ss;
                var final_string = description;
                QKD.IC(final_string, new object[0]);

                if (current is ViewGroup)
                {
                    D((parent.GetChildAt(i) as ViewGroup), final_string);
                }
            }
        }

        /// <summary>
        /// Gets the type of the MIME.
        /// This method converts a file extension into the corresponding mime type
        /// </summary>
        /// <returns>The MIME type.</returns>
        /// <param name="extension">Extension.</param>
        public static string G(string extension) {
			// The input first goes through GetFileExtensionFromUrl, so a file name or URL is
			// accepted. The result is null when no type is known.
			var tmp = Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(extension);
			if (tmp != null) return Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(tmp);
			return null;
		}

		public static void D(long milliseconds= 250)
		{
			var v = (global::Android.OS.Vibrator)(QG.T.GetSystemService (Context.VibratorService));
			try{
				if (v != null) {

					bool canVibrate = false;

                    // HasVibrator exists only from API 11 on.
                    if ((int)Build.VERSION.SdkInt >= 11) {
                        canVibrate = v.HasVibrator;
                    } else {
                        // can't detect this, ASSUME that it can vibrate
                        canVibrate = true;
                    }

                    if (canVibrate) v.Vibrate (milliseconds);
				}
			}catch(Exception ex) {
				QKD.U("could not vibrate+", new object[] { ex });

			}

		}

		public static void G()
		{
			try{
			// Any failure is logged and swallowed, including a ringtone that cannot be created.
			var notification = global::Android.Media.RingtoneManager.GetDefaultUri (global::Android.Media.RingtoneType.Notification);
			var r = global::Android.Media.RingtoneManager.GetRingtone (global::Android.App.Application.Context, notification);
			r.Play ();
			}catch(Exception ex){ QKD.U("could not play the sound", new object[] { ex.ToString() }); }
		}

        /// <summary>
        /// Shows the localized out-of-space message. It is cached in media_unready by SaveReadme.
        /// </summary>
        static void Q() {

            var title = PHD.G["M.ZMM"];
            var message = PHD.G["M.HG"];

            global::A.QX.C(QG.T, title, message);

        }
    }
}
