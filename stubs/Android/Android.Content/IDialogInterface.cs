// Stand-in for Mono.Android's Android.Content.IDialogInterface: a dialog as its buttons see it.
using Android.Runtime;

namespace Android.Content
{
	public partial interface IDialogInterface : IJavaObject
	{
		void Cancel();

		void Dismiss();
	}
}
