// Stand-in for Mono.Android's Android.App.Importance: how much a process matters to the user.
namespace Android.App
{
	public enum Importance
	{
		Foreground = 100,
		Background = 400,
	}
}
