// Stand-in for Mono.Android's Android.OS.Environment: the device's storage. The device's folders live under one
// folder of this machine (android-device in the temp folder); the external storage is always mounted.
using System.IO;

namespace Android.OS
{
	public static partial class Environment
	{
		public const string MediaMounted = "mounted";

		public static readonly string DirectoryDownloads = "Download";

		/// <summary>The folder of this machine that holds the device's storage.</summary>
		internal static string DeviceRoot
		{
			get
			{
				var root = Path.Combine(Path.GetTempPath(), "android-device");
				Directory.CreateDirectory(root);
				return root;
			}
		}

		public static Java.IO.File RootDirectory
		{
			get { return Folder("system"); }
		}

		internal static Java.IO.File DataDirectory
		{
			get { return Folder("data"); }
		}

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return Folder("sdcard"); }
		}

		public static string ExternalStorageState
		{
			get { return MediaMounted; }
		}

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			return new Java.IO.File(ExternalStorageDirectory, type ?? string.Empty);
		}

		static Java.IO.File Folder(string name)
		{
			var path = Path.Combine(DeviceRoot, name);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}
	}
}
