// Stand-in for Mono.Android's Android.Views.IViewParent: what a view asks of the group that holds it.
using Android.Runtime;

namespace Android.Views
{
	public partial interface IViewParent : IJavaObject
	{
		IViewParent Parent { get; }

		bool IsLayoutRequested { get; }

		void RequestLayout();

		void RequestDisallowInterceptTouchEvent(bool disallowIntercept);

		void RequestChildFocus(View child, View focused);
	}
}
