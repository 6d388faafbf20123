// Stand-in for Mono.Android's Android.Transitions.Scene: the app names the namespace and calls
// nothing in it.
namespace Android.Transitions
{
	public sealed partial class Scene : Java.Lang.Object
	{
	}
}
