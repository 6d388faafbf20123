/*
 * Android layout, text and device helpers. Typefaces loaded from assets are cached by name behind
 * a lock. Alignment enums are turned into gravity flags and image scale types, and those are
 * applied, with margins, to image views and layout params. Strings are reformatted by
 * un-camel-casing, byte sizes, shortening and trimming, the last two sharing one StringBuilder
 * under a lock. A resource stream is copied into a zip in the cache folder, with a marker file
 * recording a finished copy. Other helpers query intents, foreground state, vibration and the
 * notification sound.
 */
using System;
using System.IO;
using Path = System.IO.Path;
using System.Data;
using System.Linq;
using System.Text;
using System.Net;
using System.Web;
using System.Collections;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using Pelvedor;
using Pelvedor.Core;
using Android.App;
using Android.OS;
using Android.Net;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Stream = System.IO.Stream;
using Android.Webkit;

using I = Pelvedor.Item;
using Exception = System.Exception;
using ActivityFlags = Android.Content.ActivityFlags;
using AView = Android.Views.View;
using Log = System.Log;

namespace Pelvedor
{
	/// <summary>
	/// Each typeface is created once per asset name and kept for the life of the process; the lock
	/// makes the check-then-add atomic, so concurrent callers never create the same font twice or
	/// hit a duplicate-key error.
	/// </summary>
	static class TypeFaceCache
	{
		static object lockFont = new object ();
		static Dictionary<string, Typeface> cache = new Dictionary<string, Typeface> ();

		internal static Typeface Get (global::Android.Content.Res.AssetManager manager, string name)
		{
			lock (lockFont) {
				// The key is the name alone, so a later call with a different asset manager still
				// gets the first typeface created for that name.
				if (!cache.ContainsKey (name)) {
					Typeface tf = Typeface.CreateFromAsset (manager, name);
					cache.Add (name, tf);
				}
				return cache [name];
			}
		}
	}

	static partial class Util
	{
		/// <summary>
		/// The width is read on first use and never refreshed afterwards.
		/// </summary>
		static Lazy<float> ScreenWidth = new Lazy<float> (() => global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels);

		internal static float ConvertValueToDimension (float size, ComplexUnitType unittype = ComplexUnitType.Dip)
		{
			return TypedValue.ApplyDimension (unittype, size, Application.MainContext.Resources.DisplayMetrics);
		}

		/// <summary>
		/// Scales against a 320-pixel reference width and rounds to nearest; for example, 160 on a
		/// 1080-pixel-wide screen gives 160 / 320 * 1080 + 0.5 = 540.5, truncated to 540.
		/// </summary>
		internal static int ConvertiPhonePixelsToThisDevicePixels (int pixels)
		{
			return (int)(pixels / 320f * ScreenWidth.Value + 0.5f);
		}

		internal static void ApplyAlignmentAndPadding (this ImageView imageView, DWPadding padding, DWAlignment alignment, FrameLayout.LayoutParams layoutParam = null)
		{
			if (imageView != null) {
				// Without layout params given, the image's own (or new full-size ones) are used.
				layoutParam = layoutParam ?? imageView.LayoutParameters as FrameLayout.LayoutParams ?? new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				imageView.SetAdjustViewBounds (true);
				// Padding is applied as margins, so it shifts the image inside its parent rather
				// than insetting its content.
				layoutParam.SetMargins (padding.Left, padding.Top, padding.Right, padding.Bottom);
	
				imageView.LayoutParameters = layoutParam;
	
				switch (alignment) {
				case DWAlignment.ScaleToFill:
				case DWAlignment.ScaleAspectFit:
				case DWAlignment.ScaleAspectFill:
					imageView.SetScaleType (AlignmentToScaleTypeTo (alignment, ImageView.ScaleType.FitCenter));
					// Scaled images can be drawn larger than their bounds (CenterCrop), so the
					// parent is told to clip them.
					imageView.GetParent ().NotDestroyed<ViewGroup> ((p) => p.SetClipChildren (true));
					break;
	
				case DWAlignment.Hide:
					imageView.Visibility = ViewStates.Gone;
					break;
	
				default: // Normal
					// Gravity is set on the same params object already assigned above, so it takes
					// effect on the next layout pass.
					layoutParam.Gravity = AlignmentToGravityFlags (alignment);
	
					imageView.SetScaleType (ImageView.ScaleType.FitCenter);
	
					// For the app's own image view, whether icons may be stretched or only shrunk
					// with their aspect kept depends on a global app setting.
					if (imageView is DWImageView)
						(imageView as DWImageView).ImageScaleType = (AppData.CanStretchIcons ? DWImageView.DWScaleType.Stretch : DWImageView.DWScaleType.KeepAspectDownOnly);
	
					break;
				}
			}
		}

		/// <summary>
		/// Margins are skipped when padding is null; the params are returned so calls can be
		/// chained, and null input yields null.
		/// </summary>
		internal static ViewGroup.LayoutParams ApplyAlignmentAndPadding (this LinearLayout.LayoutParams layoutParams, DWPadding padding, DWAlignment alignment, GravityFlags defaultValue = GravityFlags.Center)
		{
			if (layoutParams != null) {
				if (padding != null)
					layoutParams.SetMargins (padding.Left, padding.Top, padding.Right, padding.Bottom);
				layoutParams.Gravity = AlignmentToGravityFlags (alignment, defaultValue);
			}
			return layoutParams;
		}

		internal static ViewGroup.LayoutParams ApplyAlignmentAndPadding (this FrameLayout.LayoutParams layoutParams, DWPadding padding, DWAlignment alignment, GravityFlags defaultValue = GravityFlags.Center)
		{
			if (layoutParams != null) {
				if (padding != null)
					layoutParams.SetMargins (padding.Left, padding.Top, padding.Right, padding.Bottom);
				layoutParams.Gravity = AlignmentToGravityFlags (alignment, defaultValue);
			}
			return layoutParams;
		}

		/// <summary>
		/// Edge alignments keep centring on the other axis; Scale, Hide and any unlisted value fall
		/// back to the given default.
		/// </summary>
		internal static GravityFlags AlignmentToGravityFlags (this DWAlignment alignment, GravityFlags defaultValue = GravityFlags.Center)
		{
			switch (alignment) {
			case DWAlignment.Bottom:
				return GravityFlags.Bottom | GravityFlags.CenterHorizontal;
			case DWAlignment.BottomLeft:
				return GravityFlags.Bottom | GravityFlags.Left;
			case DWAlignment.BottomRight:
				return GravityFlags.Bottom | GravityFlags.Right;
			case DWAlignment.Center:
				return GravityFlags.Center;
			case DWAlignment.Left:
				// Using default value: GravityFlags.Left
				// Which seems not to work at runtime (strange but true)
				return GravityFlags.Left | GravityFlags.CenterVertical;
			case DWAlignment.Right:
				// Using default value: GravityFlags.Right
				// Which seems not to work at runtime (strange but true)
				return GravityFlags.Right | GravityFlags.CenterVertical;
			case DWAlignment.Top:
				return GravityFlags.Top | GravityFlags.CenterHorizontal;
			case DWAlignment.TopLeft:
				return GravityFlags.Top | GravityFlags.Left;
			case DWAlignment.TopRight:
				return GravityFlags.Top | GravityFlags.Right;
			default:
				return defaultValue;
			}
		}

		internal static ImageView.ScaleType AlignmentToScaleTypeTo (this DWAlignment alignment, ImageView.ScaleType defaultScaleType)
		{
			switch (alignment) {
			case DWAlignment.ScaleToFill:
				return ImageView.ScaleType.FitXy;
			case DWAlignment.ScaleAspectFill:
				return ImageView.ScaleType.CenterCrop;
			case DWAlignment.ScaleAspectFit:
				return ImageView.ScaleType.FitCenter;
			default:
				return defaultScaleType;
			}
		}

		/// <summary>
		/// Unlike AlignmentToScaleTypeTo, edge alignments are also mapped: Top and Left pin the
		/// scaled image to the start, Bottom and Right to the end.
		/// </summary>
		internal static ImageView.ScaleType AlignmentToScaleTypeExtended (this DWAlignment alignment, ImageView.ScaleType defaultScaleType)
		{
			switch (alignment) {
			case DWAlignment.ScaleToFill:
				return ImageView.ScaleType.FitXy;
			case DWAlignment.ScaleAspectFill:
				return ImageView.ScaleType.CenterCrop;
			case DWAlignment.ScaleAspectFit:
				return ImageView.ScaleType.FitCenter;
			case DWAlignment.Top:
			case DWAlignment.Left:
				return ImageView.ScaleType.FitStart;
			case DWAlignment.Bottom:
			case DWAlignment.Right:
				return ImageView.ScaleType.FitEnd;
			default:
				return defaultScaleType;
			}
		}

		/// <summary>
		/// Shared buffer for UnCamelCase; every use is locked on it so concurrent calls do not
		/// interleave their text.
		/// </summary>
		static StringBuilder sb = new StringBuilder ();

		internal static string[] UnCamelCase (string[] src)
		{
			return src.Select (s => UnCamelCase (s)).ToArray ();
		}

		/// <summary>
		/// The first character is kept as it is, and each later character that is not lowercase
		/// gets a space before it and is lowercased; for example "maxValue2" becomes "max value 2"
		/// and "_fooBar" becomes "foo bar".
		/// </summary>
		internal static string UnCamelCase (string str)
		{
			if (string.IsNullOrEmpty (str)) {
				return str;
			}
			lock (sb) {
				sb.Clear ();
				// A leading underscore is dropped rather than turned into a leading space.
				if (!str [0].Equals ('_')) {
					sb.Append (str [0]);
				}
				for (int i = 1; i < str.Length; i++) {
					if (str [i].Equals ('_')) {
						// Append spaces instead of "_"
						sb.Append (" ");
					} else if (char.IsLower (str, i)) {
						sb.Append (str [i]);
					} else {
						sb.Append (" ");
						sb.Append (Char.ToLowerInvariant (str [i]));
					}
				}
				return sb.ToString ();
			}
		}

		/// <summary>
		/// Divides by 1024 while the value is over 1024 and gives one decimal digit; for example
		/// 1536 becomes i = 1, remainder = 512 / 103 = 4, value = 1, giving "1.4kb".
		/// </summary>
		internal static string BytesSize (long value)
		{
			string[] suffix = { "b", "kb", "mb", "gb", "tb", "pb", "eb" };
			int i = 0;
			long remainder = 0;
			bool isNegative = value < 0;
			if (isNegative) {
				value = -value;
			}
			// The test is strictly greater, so exactly 1024 stays as "1024.0b".
			while (value > 1024 && i < suffix.Length) {
				i++;
				// Dividing the leftover by 103 (about 1024 / 10) turns it into tenths, 0 to 9.
				remainder = (value % 1024) / 103;
				value /= 1024;
			}
			return String.Format ("{3}{0:D}.{1:D}{2}", value, remainder, suffix [i], isNegative ? "-" : string.Empty);
		}

		/// <summary>
		/// Ex. Consider the word 'Hyderabad'
		/// Shorten(str, 5) returns 'H..ad'
		/// </summary>
		public static string Shorten (string value, int size)
		{
			// Strings shorter than size, and sizes under 4, are returned unchanged.
			if (value.Length < size || size < 4) {
				return value;
			}
			// Keeps size / 2 - 1 leading characters and fills the rest with ".." and the tail, so
			// the result has exactly size characters; for example "Pelvedor" with size 6 removes 4
			// characters at index 2 to give "Peor", then inserts ".." to give "Pe..or".
			return value.Remove (size / 2 - 1, (2 + value.Length) - size).Insert (size / 2 - 1, "..");
		}

		public static string CleanUrl (string src, bool includingTrailingFolderSeperators = false)
		{
			// Null becomes an empty string; trimming works on both ends, so " /a/b/ " with slashes
			// included becomes "a/b".
			return (src ?? string.Empty).Trim ((includingTrailingFolderSeperators ? " \\/\t\n\r" : " \t\n\r").ToCharArray ());
		}

		// We need a parent that doesn't have a DataSource, because viewing a detail of a post of this data source,
		// we want to go back to the list we came from, not the Home screen. And going back by one level is not enough
		// Because at some point, there can mix collections, datasources, and simple nodes
		internal static ApplicationItem FindValidParent (ApplicationItem currentItem)
		{
			// Climbs through parents until it finds one that is neither client-only nor a data
			// source, and returns null if the root is passed without a match.
			if (currentItem != null) {
				if (currentItem.IsClientOnly || currentItem.IsDataSource) {
					return FindValidParent (currentItem.Parent);
				}

				return currentItem;
			}

			return null;
		}

		internal static string ToReadableException (this WebException response)
		{
			// Reads the error response body as text; any failure, such as a missing response,
			// yields an empty string.
			try {
				return new StreamReader (response.Response.GetResponseStream ()).ReadToEnd ();
			} catch {
			}
			return string.Empty;
		}
	}

	static class Utils
	{
		internal static void CopyResources (Stream resourceStream)
		{
			try
			{
				var zipPath = Path.Combine (SystemInfo.CacheFolder, "resources.zip");
				// When the marker from a finished copy exists, the stream is not copied again and
				// the leftover zip is deleted.
				if(File.Exists(Path.Combine (SystemInfo.CacheFolder, "resources.done")) && File.Exists(zipPath))
				{
					File.Delete (zipPath);
					return;
				}

				// Create the necessary directory structure,
				// which was found missing on some devices.
				var directory = Path.GetDirectoryName(zipPath);
				Directory.CreateDirectory(directory);
				
				// Creating the file truncates any partial zip from an interrupted run, because the
				// OpenOrCreate stream below does not truncate.
				File.Create(zipPath).Close();

                using (var sw = new FileStream(zipPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
				{
					Stream instream = resourceStream;

					byte[] buffer = new byte[4096]; // 4K is optimum
                    int count = instream.Read(buffer, 0, 4096);
					while (count > 0)
                    {
                        sw.Write(buffer, 0, count);
						count = instream.Read(buffer, 0, 4096);
                    }

					// The caller's stream is closed here, so it cannot be reused after this call.
					instream.Close();
					sw.Close();
				}
				// The marker is written only after the whole stream is copied, so a copy that
				// fails midway is repeated on the next call.
				File.Create(Path.Combine(SystemInfo.CacheFolder, "resources.done")).Close();
			}
			catch (IOException ex)
			{
				// Disk-full is recognised only by the exception text; any other IO failure is
				// swallowed without a log entry.
				if (ex.Message.ToLower().Contains("disk full"))
				{
					Runtime.ApplicationInstance.RunOnUIThread(() =>
					{
						DWAlertView.Show(Application.MainContext, L.S["Insufficient disk space"], L.S["There is not enough disk space available to extract the resources. Please make sure you have enough disk space available and try to restart the application."]);
					});
				}
			}
            catch (Exception e)
            {
                Log.Error(e);
            }
		}

		/// <summary>
		/// True when at least one activity can handle an intent with just this action.
		/// </summary>
		internal static bool IsIntentAvailable (Context context, string action)
		{
			PackageManager packageManager = context.PackageManager;
			var targetedShareIntents = new Intent (action);
			IList<ResolveInfo> list = packageManager.QueryIntentActivities (targetedShareIntents, 0);
			if (list.Count () < 1) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Looks for the given package among default-category handlers of a plain-text intent with
		/// this action.
		/// </summary>
		internal static bool IsIntentAvailable (Context context, string packageNameToFind, string action)
		{
			var shareIntent = new Intent ();
			shareIntent.SetType ("text/plain");
			shareIntent.SetAction (action);

			foreach (var resolveInfo in context.PackageManager.QueryIntentActivities (shareIntent, PackageInfoFlags.MatchDefaultOnly)) {
				var packageName = resolveInfo.ActivityInfo.PackageName;
				if (!string.IsNullOrEmpty (packageName) && packageName == packageNameToFind) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For example `&lt;img src="a.png" width="100" height="50"&gt;` becomes `&lt;img
		/// src="a.png"&gt;`; the lazy prefix removes the first height or width in each tag, with
		/// one pass for each attribute.
		/// </summary>
		internal static string RemoveImgAttributes (string content)
		{
			string output = string.Empty;
			try {
				// The attribute value is taken up to the next whitespace or closing bracket. On any regex failure,
				// the original content is returned.
				output = Regex.Replace (content, @"(<img[^>]*?)\s+height\s*=\s*[^\s>]+", "$1", RegexOptions.IgnoreCase);
				output = Regex.Replace (output, @"(<img[^>]*?)\s+width\s*=\s*[^\s>]+", "$1", RegexOptions.IgnoreCase);
			} catch (Exception e) {
				Log.Error ("Error while removing width/height from img tag", e);
				output = content;
			}
			return output;
		}

		internal static bool IsExternalStorageMounted {
			get {
				// Compares with the literal state string Android reports for mounted storage.
				return global::Android.OS.Environment.ExternalStorageState.Equals ("mounted");
			}
		}

		/// <summary>
		/// Reads the whole content into memory in 16 KB chunks and returns null if opening or
		/// reading fails.
		/// </summary>
		internal static byte[] ConvertUriToByteArray (global::Android.Content.ContentResolver cr, global::Android.Net.Uri contentUri)
		{
			byte[] body = null;

			try {
				Stream iStream = cr.OpenInputStream (contentUri);
				byte[] buffer = new byte[0x4000];

				using (MemoryStream ms = new MemoryStream ()) {
					int size;
					while ((size = iStream.Read (buffer, 0, buffer.Length)) > 0) {
						ms.Write (buffer, 0, size);
					}

					body = ms.ToArray ();
				}
			} catch (Exception e) {
				Log.Error (e);
			}
			return body;
		}

		internal static bool IsRunningInForeground (Context context)
		{
			Arg.NotNull ("context", context);

			// A null process list is treated as not in the foreground.
			IList<ActivityManager.RunningAppProcessInfo> procInfos = ((ActivityManager)context.GetSystemService ("activity")).RunningAppProcesses;
			if (procInfos == null)
				return false;

			var packageName = context.PackageName;
			foreach (ActivityManager.RunningAppProcessInfo proc in procInfos) {
				// Only a process whose name equals the package name counts, so other processes of
				// the app are not matched.
				if (proc.Importance == global::Android.App.Importance.Foreground && proc.ProcessName.Equals (packageName)) {
					return true;
				}
			}

			return false;
		}

		// 	http://mobile.dzone.com/news/printing-android-view
		internal static void PrintViewHierarchy (ViewGroup vg, string prefix)
		{
			for (int i = 0; i < vg.ChildCount; i++) {
				View v = vg.GetChildAt (i);
				string thisView = prefix + " | [" + i + "/" + (vg.ChildCount - 1) + "] " + v.GetType ().FullName + " " + v.ToString ();
				Log.Debug (thisView);

				if (v is ViewGroup)
					Utils.PrintViewHierarchy ((ViewGroup)v, thisView);
			}

		}

		public static string GetMimeType (string url)
		{
			// Returns null when no extension can be read from the URL or none is mapped.
			string extension = MimeTypeMap.GetFileExtensionFromUrl (url);
			if (extension != null) {
				return MimeTypeMap.Singleton.GetMimeTypeFromExtension (extension);
			}
			return null;
		}

		public static void Vibrate (long milliseconds = 250)
		{
			var v = (Vibrator)Application.MainContext.GetSystemService ("vibrator");

			try {
				if (v != null) {
					bool deviceHasVibrator = false;
					// Before Honeycomb, HasVibrator is not available, so a vibrator is assumed
					// whenever the service exists.
					if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb) {
						deviceHasVibrator = v.HasVibrator;
					} else {
						deviceHasVibrator = true;
					}
					if (deviceHasVibrator) {
						v.Vibrate (milliseconds);
					}
				}
			} catch (Exception ex) {
				Log.Warning ("Vibration failed: {0}", ex);
			}
		}

		public static void PlayNotificationSound ()
		{
			try {
				var alert = RingtoneManager.GetDefaultUri (RingtoneType.Notification);
				// A failure here, such as no ringtone for the default URI, is caught below and
				// only logged.
				var ringone = RingtoneManager.GetRingtone (global::Android.App.Application.Context, alert);
				ringone.Play ();
			} catch (Exception ex) {
				Log.Warning ("Play notification sound failed: {0}", ex + "");
			}
		}
	}

    /// <summary>
    /// Per-adapter state: the bound elements plus int-keyed row heights and views, held in
    /// concurrent dictionaries so several threads can update them.
    /// </summary>
    class ObjectAdapterData<T>
    {
        internal IList<T> elements = null;
        internal ConcurrentDictionary<int, int> rowHeights = new ConcurrentDictionary<int, int>();
		/// <summary>
		/// Views are held weakly so cached entries do not keep recycled views alive.
		/// </summary>
		internal ConcurrentDictionary<int, WeakReference<AView>> views = new ConcurrentDictionary<int, WeakReference<AView>> ();
    }
}
