// Stand-in for Mono.Android's Android.Text.Method.IMovementMethod: how a TextView answers touches on its text.
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Text.Method
{
	public partial interface IMovementMethod : IJavaObject
	{
		bool OnTouchEvent(TextView widget, ISpannable text, MotionEvent e);
	}
}
