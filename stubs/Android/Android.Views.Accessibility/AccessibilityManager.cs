// Stand-in for Mono.Android's Android.Views.Accessibility.AccessibilityManager: the app names the namespace and
// calls nothing in it.
namespace Android.Views.Accessibility
{
	public sealed partial class AccessibilityManager : Java.Lang.Object
	{
	}
}
