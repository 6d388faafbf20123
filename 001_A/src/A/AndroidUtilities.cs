/*
 * Static Android helpers for UI feedback, copying a stream into the cache folder, querying intents
 * and processes, and handling text and MIME types. Several of them catch their own exceptions and
 * report them through ZWI. They then return a fallback such as null or the input text instead of
 * throwing. ShowProgress and HideProgress share the static progressDialog field, so HideProgress
 * only reaches the dialog stored by the most recent ShowProgress. SaveToCache pairs its output
 * file with a marker file, and whether that marker exists changes what the next call does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace A
{
    static class AndroidUtilities
    {
        /// <summary>
        /// Climbs the Parent chain so the dialog is attached to the top-level activity; an
        /// exception during the walk is ignored and the activity reached so far is used. The dialog
        /// is created inside RunOnUiThread, so when called off the UI thread progressDialog may
        /// still hold the previous dialog right after this returns.
        /// </summary>
        internal static void ShowProgress(global::Android.App.Activity activity, string title, string message)
        {
            try
            {
                while (activity.Parent != null)
                {
                    activity = activity.Parent;
                }
            }
            catch { }
            activity.RunOnUiThread(() => progressDialog = global::Android.App.ProgressDialog.Show(activity, title, message, true));
        }

        /// <summary>
        /// Does nothing until ShowProgress has stored a dialog.
        /// </summary>
        internal static void HideProgress()
        {
            if (progressDialog != null)
            {
                progressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Each ShowProgress call overwrites this field with its new dialog.
        /// </summary>
        static global::Android.App.ProgressDialog progressDialog;

        /// <summary>
        /// Trace: the first call (no marker) writes the target and then the marker. The second call
        /// finds both and only deletes the target. The third finds the marker without the target
        /// and writes again. So once the marker exists, calls alternate between deleting and
        /// writing. The caller's stream is closed here.
        /// </summary>
        internal static void SaveToCache(global::System.IO.Stream stream)
        {
            try
            {
                string target = global::System.IO.Path.Combine(Pelvedor.SystemInfo.CacheFolder, WEB.U(88217));
                string marker = global::System.IO.Path.Combine(Pelvedor.SystemInfo.CacheFolder, WEB.U(145723));
                if (global::System.IO.File.Exists(marker))
                {
                    if (global::System.IO.File.Exists(target))
                    {
                        global::System.IO.File.Delete(target);
                        return;
                    }
                }
                // Creating the directory lets the cache folder be missing; File.Create then
                // truncates any existing target before it is reopened for writing.
                global::System.IO.Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(target));
                global::System.IO.File.Create(target).Close();
                using (var output = new global::System.IO.FileStream(target, global::System.IO.FileMode.OpenOrCreate,
                                        global::System.IO.FileAccess.ReadWrite, global::System.IO.FileShare.ReadWrite))
                {
                    global::System.IO.Stream input = stream;
                    byte[] buffer = new byte[4096];
                    // Copies in 4096-byte chunks until Read returns 0, the end of the stream.
                    int read = input.Read(buffer, 0, 4096);
                    while (read > 0)
                    {
                        output.Write(buffer, 0, read);
                        read = input.Read(buffer, 0, 4096);
                    }
                    input.Close();
                    output.Close();
                }
                // Written only after a complete copy, so an exception during the copy leaves the
                // marker as it was.
                global::System.IO.File.Create(marker).Close();
            }
            catch (global::System.IO.IOException ex)
            {
                // Only I/O errors whose lowercased message contains one specific text raise a user
                // alert, shown on the UI thread; other I/O errors end the method without any
                // report.
                if (ex.Message.ToLower().Contains(WEB.U(145752)))
                {
                    Pelvedor.Runtime.ApplicationInstance.RunOnUIThread(delegate
                    {
                        Pelvedor.DWAlertView.Show(Pelvedor.Application.MainContext, L.S[WEB.U(146153)], L.S[WEB.U(146200)]);
                    });
                }
            }
            catch (global::System.Exception exception)
            {
                ZWI.H(exception);
            }
        }

        /// <summary>
        /// True when at least one activity resolves an intent built from the given action string;
        /// zero matches gives false.
        /// </summary>
        internal static bool IsIntentAvailable(global::Android.Content.Context context, string shareUri)
        {
            var package_manager = context.PackageManager;
            var sendIntent = new global::Android.Content.Intent(shareUri);
            IList<ResolveInfo> activities = package_manager.QueryIntentActivities(sendIntent, 0);
            if (activities.Count() < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queries only default-category handlers for the given action and a fixed MIME type.
        /// Returns true at the first handler whose package name equals packageName exactly
        /// (case-sensitive); handlers with null or empty package names are skipped.
        /// </summary>
        internal static bool IsPackageHandlingAction(global::Android.Content.Context context, string packageName, string action)
        {
            var intent = new global::Android.Content.Intent();
            intent.SetType(WEB.U(107173));
            intent.SetAction(action);
            global::Android.Content.PM.PackageManager packageManager = context.PackageManager;
            IList<ResolveInfo> handlers = packageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            foreach (ResolveInfo handler in handlers)
            {
                string name = handler.ActivityInfo.PackageName;
                if (!string.IsNullOrEmpty(name))
                {
                    if (name == packageName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The second replacement runs on the output of the first, and both use the same
        /// replacement text. If either throws, for example on null input, the error is logged and
        /// the original text is returned.
        /// </summary>
        internal static string CleanText(string text)
        {
            string result = String.Empty;
            try
            {
                result = Regex.Replace(text, WEB.U(145771), WEB.U(145834), RegexOptions.IgnoreCase);
                result = Regex.Replace(result, WEB.U(145839), WEB.U(145834), RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                ZWI.H(WEB.U(145900), ex);
                result = text;
            }
            return result;
        }

        #region - Checks -
        internal static bool IsExternalStorageMounted
        {
            get
            {
                return global::Android.OS.Environment.ExternalStorageState.Equals(WEB.U(82142));
            }
        }
        #endregion

        #region - download an image from url into a http -

        /// <summary>
        /// Reads through the resolver in 16 KB chunks into memory; returns null after logging if
        /// opening or reading fails, and an empty array for empty content.
        /// </summary>
        internal static byte[] ReadAllBytes(ContentResolver resolver, global::Android.Net.Uri uri)
        {
            byte[] result = null;
            try
            {
                global::System.IO.Stream input = resolver.OpenInputStream(uri);
                byte[] buffer = new byte[16384];
                using (global::System.IO.MemoryStream memory = new global::System.IO.MemoryStream())
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        memory.Write(buffer, 0, read);
                    }
                    result = memory.ToArray();
                }
            }
            catch (Exception ex)
            {
                ZWI.H(ex);
            }
            return result;
        }
        #endregion

        #region - Application -
        /// <summary>
        /// Scans running processes for one with Foreground importance whose process name equals the
        /// package name exactly. A null process list gives false.
        /// </summary>
        internal static bool IsAppInForeground(global::Android.Content.Context context)
        {
            Pelvedor.Guard.NotNull(WEB.U(145993), context);
            global::Android.App.ActivityManager activityManager = (global::Android.App.ActivityManager)context.GetSystemService(WEB.U(94467));
            IList<global::Android.App.ActivityManager.RunningAppProcessInfo> processes = activityManager.RunningAppProcesses;
            if (processes == null)
            {
                return false;
            }
            string packageName = context.PackageName;
            foreach (ActivityManager.RunningAppProcessInfo process in processes)
            {
                if (process.Importance == global::Android.App.Importance.Foreground)
                {
                    if (process.ProcessName.Equals(packageName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Logs one line per child, then recurses into child groups with that whole line as the new
        /// prefix, so nested lines repeat their ancestors' text. Each line shows the index and the
        /// last index; with three children these run 0 to 2 against 2.
        /// </summary>
        internal static void LogViewTree(ViewGroup group, string prefix)
        {
            for (int index = 0; index < group.ChildCount; index++)
            {
                global::Android.Views.View child = group.GetChildAt(index);
                string line = prefix + WEB.U(146008) + index + WEB.U(87258) + (group.ChildCount - 1) + WEB.U(146017) + child.GetType().FullName + WEB.U(140559) + child.ToString();
                ZWI.NU(line);
                if (child is ViewGroup)
                {
                    LogViewTree((ViewGroup)child, line);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns null when the URL yields no extension; otherwise returns whatever the platform
        /// MIME map reports for that extension.
        /// </summary>
        public static string GetMimeType(string url)
        {
            string extension = MimeTypeMap.GetFileExtensionFromUrl(url);
            if (extension != null)
            {
                return MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
            }
            return null;
        }

        /// <summary>
        /// From Honeycomb on, HasVibrator is checked first; older versions assume a vibrator is
        /// present. Failures inside the try are logged.
        /// </summary>
        public static void Vibrate(long milliseconds = 250)
        {
            var vibrator = (Vibrator)Pelvedor.Application.MainContext.GetSystemService(WEB.U(146022));
            try
            {
                if (vibrator != null)
                {
                    bool hasVibrator = false;
                    if (global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                    {
                        hasVibrator = vibrator.HasVibrator;
                    }
                    else
                    {
                        hasVibrator = true;
                    }
                    if (hasVibrator)
                    {
                        vibrator.Vibrate(milliseconds);
                    }
                }
            }
            catch (Exception ex)
            {
                ZWI.C(WEB.U(146039), ex);
            }
        }

        /// <summary>
        /// Any failure, including a null ringtone from GetRingtone, is caught and logged as text.
        /// </summary>
        public static void PlayNotificationSound()
        {
            try
            {
                RingtoneManager.GetRingtone(global::Android.App.Application.Context, RingtoneManager.GetDefaultUri(RingtoneType.Notification)).Play();
            }
            catch (System.Exception ex)
            {
                ZWI.C(WEB.U(146082), ex.ToString());
            }
        }
    }
}
