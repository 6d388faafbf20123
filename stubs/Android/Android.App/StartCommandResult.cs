// Stand-in for Mono.Android's Android.App.StartCommandResult: what a started service asks after it is killed.
namespace Android.App
{
	public enum StartCommandResult
	{
		NotSticky = 2,
		Sticky = 1,
	}
}
