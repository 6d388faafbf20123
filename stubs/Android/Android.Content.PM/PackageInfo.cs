// Stand-in for Mono.Android's Android.Content.PM.PackageInfo: an installed app's package and version.
namespace Android.Content.PM
{
	public partial class PackageInfo : Java.Lang.Object
	{
		internal PackageInfo(string packageName, string versionName, int versionCode)
		{
			PackageName = packageName;
			VersionName = versionName;
			VersionCode = versionCode;
		}

		public string PackageName { get; }

		public string VersionName { get; }

		public int VersionCode { get; }
	}
}
