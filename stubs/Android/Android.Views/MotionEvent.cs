// Stand-in for Mono.Android's Android.Views.MotionEvent (minimal, for the app stand-in; the owner's file replaces it).
namespace Android.Views
{
	public sealed partial class MotionEvent : Java.Lang.Object
	{
	}
}
