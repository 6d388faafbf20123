// Stand-in for the support library's Android.Support.V4.View.ViewCompat: View helpers that older Android versions
// lacked; here each hands on to the View itself.
namespace Android.Support.V4.View
{
	public partial class ViewCompat : Java.Lang.Object
	{
		// Whether the view can scroll further up (direction < 0) or down (direction > 0).
		public static bool CanScrollVertically(global::Android.Views.View view, int direction)
		{
			return view.CanScrollVertically(direction);
		}
	}
}
