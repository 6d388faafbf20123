// Stand-in for Mono.Android's Android.Text.ISpanned: text with markup objects (spans) attached to ranges of it.
namespace Android.Text
{
	public partial interface ISpanned : Java.Lang.ICharSequence
	{
		int GetSpanStart(Java.Lang.Object tag);

		int GetSpanEnd(Java.Lang.Object tag);

		SpanTypes GetSpanFlags(Java.Lang.Object tag);
	}
}
