// Stand-in for Mono.Android's Android.Text.SpannableStringBuilder: editable text with spans. An edit moves the
// spans after it, and a span that touches it grows or not as its flags say (MARK ends stay, POINT ends move).
namespace Android.Text
{
	public partial class SpannableStringBuilder : SpannableStringInternal, IEditable
	{
		public SpannableStringBuilder() : base(null)
		{
		}

		public SpannableStringBuilder(string text) : base(new Java.Lang.String(text))
		{
		}

		public SpannableStringBuilder(Java.Lang.ICharSequence text) : base(text)
		{
		}

		public override Java.Lang.ICharSequence SubSequenceFormatted(int start, int end)
		{
			SpannableStringBuilder sub = new SpannableStringBuilder(text.ToString(start, end - start));
			foreach (Span span in spans)
				if (span.End > start && span.Start < end)
					sub.SetSpan(span.What, System.Math.Max(span.Start, start) - start, System.Math.Min(span.End, end) - start, span.Flags);
			return sub;
		}

		public SpannableStringBuilder Append(Java.Lang.ICharSequence text)
		{
			Replace(Length(), Length(), text);
			return this;
		}

		public SpannableStringBuilder Append(string text)
		{
			return Append(new Java.Lang.String(text));
		}

		IEditable IEditable.Append(Java.Lang.ICharSequence text)
		{
			return Append(text);
		}

		public SpannableStringBuilder Replace(int start, int end, Java.Lang.ICharSequence tb)
		{
			string with = tb != null ? tb.ToString() : string.Empty;
			int delta = with.Length - (end - start);
			text.Remove(start, end - start).Insert(start, with);
			for (int i = spans.Count - 1; i >= 0; i--)
			{
				Span span = spans[i];
				bool pointStart = ((int)span.Flags & 0x30) == 0x20;
				bool pointEnd = ((int)span.Flags & 0x03) == 0x02;
				span.Start = Move(span.Start, start, end, delta, pointStart);
				span.End = Move(span.End, start, end, delta, pointEnd);
				if (span.End < span.Start)
					span.End = span.Start;
			}

			SpannableStringInternal own = tb as SpannableStringInternal;
			if (own != null)
				foreach (Span span in own.spans.ToArray())
					SetSpan(span.What, span.Start + start, span.End + start, span.Flags);
			return this;
		}

		// Where an end of a span goes when [start, end) is replaced: after the edit it moves by delta; inside it,
		// a point end goes after the new text and a mark end before it.
		static int Move(int offset, int start, int end, int delta, bool point)
		{
			if (offset > end || (offset == end && end > start))
				return offset + delta;
			if (offset < start)
				return offset;
			return point ? end + delta : start;
		}

		IEditable IEditable.Replace(int st, int en, Java.Lang.ICharSequence text)
		{
			return Replace(st, en, text);
		}

		public void Clear()
		{
			Replace(0, Length(), new Java.Lang.String(string.Empty));
		}
	}
}
