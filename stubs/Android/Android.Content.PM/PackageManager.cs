// Stand-in for Mono.Android's Android.Content.PM.PackageManager: the apps installed on the device, which is the
// app itself only. Its label is its package name and its version that of the program that runs it; an intent
// resolves only to an activity class of the app that it names.
using System.Collections.Generic;
using System.Reflection;
using Android.App;

namespace Android.Content.PM
{
	public partial class PackageManager : Java.Lang.Object
	{
		public const string FeatureTelephony = "android.hardware.telephony";

		internal PackageManager()
		{
		}

		static void Check(string packageName)
		{
			if (packageName != Application.PackageNameOfApp)
				throw new NameNotFoundException(packageName);
		}

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			Check(packageName);
			var version = Assembly.GetEntryAssembly()?.GetName().Version;
			return new PackageInfo(packageName, version == null ? "1.0" : version.ToString(), version == null ? 1 : version.Major * 10000 + version.Minor * 100 + version.Build);
		}

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			Check(packageName);
			return new ApplicationInfo(packageName);
		}

		public string GetApplicationLabel(ApplicationInfo info)
		{
			return info.PackageName;
		}

		/// <summary>The device is a phone: it has the telephony feature (a call is handed to the dialer); no camera or other hardware here.</summary>
		public bool HasSystemFeature(string name)
		{
			return name == FeatureTelephony;
		}

		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
		{
			var list = new List<ResolveInfo>();
			var type = intent.Component?.Type;
			if (type != null && typeof(Activity).IsAssignableFrom(type))
				list.Add(new ResolveInfo(new ActivityInfo(Application.PackageNameOfApp, intent.Component.ClassName)));
			return list;
		}

		public partial class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}
	}
}
