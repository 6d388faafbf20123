// Stand-in for Mono.Android's Android.Views.IViewManager: adding and removing child views.
using Android.Runtime;

namespace Android.Views
{
	public partial interface IViewManager : IJavaObject
	{
		void AddView(View view, ViewGroup.LayoutParams @params);

		void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);

		void RemoveView(View view);
	}
}
