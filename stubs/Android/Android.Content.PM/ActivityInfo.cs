// Stand-in for Mono.Android's Android.Content.PM.ActivityInfo: an activity of an installed app.
namespace Android.Content.PM
{
	public partial class ActivityInfo : Java.Lang.Object
	{
		internal ActivityInfo(string packageName, string name)
		{
			PackageName = packageName;
			Name = name;
		}

		public string PackageName { get; }

		public string Name { get; }
	}
}
