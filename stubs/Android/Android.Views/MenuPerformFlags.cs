// Stand-in for Mono.Android's Android.Views.MenuPerformFlags: how a menu action is performed.
namespace Android.Views
{
	public enum MenuPerformFlags
	{
		None = 0,
	}
}
