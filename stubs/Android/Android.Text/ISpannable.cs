// Stand-in for Mono.Android's Android.Text.ISpannable: spanned text whose spans can be set and removed.
namespace Android.Text
{
	public partial interface ISpannable : ISpanned
	{
		void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);

		void RemoveSpan(Java.Lang.Object what);
	}
}
