// Stand-in for Mono.Android's Android.Content.PM.ApplicationInfo: an installed app's package.
namespace Android.Content.PM
{
	public partial class ApplicationInfo : Java.Lang.Object
	{
		internal ApplicationInfo(string packageName)
		{
			PackageName = packageName;
		}

		public string PackageName { get; }
	}
}
