// Stand-in for Mono.Android's Android.Text.SpannableString: fixed text with spans that can be set.
namespace Android.Text
{
	public partial class SpannableString : SpannableStringInternal
	{
		public SpannableString(string source) : base(new Java.Lang.String(source))
		{
		}

		public SpannableString(Java.Lang.ICharSequence source) : base(source)
		{
		}

		public override Java.Lang.ICharSequence SubSequenceFormatted(int start, int end)
		{
			SpannableString sub = new SpannableString(new Java.Lang.String(text.ToString(start, end - start)));
			foreach (Span span in spans)
				if (span.End > start && span.Start < end)
					sub.SetSpan(span.What, System.Math.Max(span.Start, start) - start, System.Math.Min(span.End, end) - start, span.Flags);
			return sub;
		}
	}
}
