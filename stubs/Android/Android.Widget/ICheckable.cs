// Stand-in for Mono.Android's Android.Widget.ICheckable: a view with a checked state.
using Android.Runtime;

namespace Android.Widget
{
	public partial interface ICheckable : IJavaObject
	{
		bool Checked { get; set; }

		void Toggle();
	}
}
