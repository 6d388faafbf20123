// Stand-in for Mono.Android's Android.Transitions.TransitionManager: the app names the namespace and calls
// nothing in it.
namespace Android.Transitions
{
	public partial class TransitionManager : Java.Lang.Object
	{
	}
}
