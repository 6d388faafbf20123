// Stand-in for Mono.Android's Android.Text.ITextWatcher: told before, during and after a change of the text.
using Android.Runtime;

namespace Android.Text
{
	public partial interface ITextWatcher : IJavaObject
	{
		void AfterTextChanged(IEditable s);

		void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);

		void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
	}
}
