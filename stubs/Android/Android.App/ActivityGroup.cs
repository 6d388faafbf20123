// Stand-in for Mono.Android's Android.App.ActivityGroup: an activity that embeds others (none do here).
namespace Android.App
{
	public partial class ActivityGroup : Activity
	{
	}
}
