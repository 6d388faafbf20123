// Stand-in for Mono.Android's Android.Text.Method.ITransformationMethod: what a TextView shows in place of its text.
using Android.Runtime;
using Android.Views;

namespace Android.Text.Method
{
	public partial interface ITransformationMethod : IJavaObject
	{
		Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, View view);
	}
}
