// Stand-in for Mono.Android's Android.Text.IEditable: spannable text that can be changed in place.
namespace Android.Text
{
	public partial interface IEditable : ISpannable
	{
		IEditable Append(Java.Lang.ICharSequence text);

		IEditable Replace(int st, int en, Java.Lang.ICharSequence text);

		void Clear();
	}
}
