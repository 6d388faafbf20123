// Stand-in for Mono.Android's Android.Text.SpannableStringInternal: the text and spans shared by SpannableString
// and SpannableStringBuilder; each span keeps its range and flags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Android.Text
{
	public abstract partial class SpannableStringInternal : Java.Lang.Object, ISpannable
	{
		internal readonly StringBuilder text;
		internal readonly List<Span> spans = new List<Span>();

		internal SpannableStringInternal(Java.Lang.ICharSequence source)
		{
			text = new StringBuilder(source != null ? source.ToString() : string.Empty);
			SpannableStringInternal own = source as SpannableStringInternal;
			if (own != null)
				foreach (Span span in own.spans)
					spans.Add(new Span(span.What, span.Start, span.End, span.Flags));
		}

		internal sealed class Span
		{
			public Span(Java.Lang.Object what, int start, int end, SpanTypes flags)
			{
				What = what;
				Start = start;
				End = end;
				Flags = flags;
			}

			public readonly Java.Lang.Object What;
			public int Start;
			public int End;
			public readonly SpanTypes Flags;
		}

		public char CharAt(int index)
		{
			return text[index];
		}

		public int Length()
		{
			return text.Length;
		}

		public abstract Java.Lang.ICharSequence SubSequenceFormatted(int start, int end);

		public IEnumerator<char> GetEnumerator()
		{
			return text.ToString().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return text.ToString();
		}

		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
			if (start < 0 || end > text.Length || start > end)
				throw new IndexOutOfRangeException("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
			RemoveSpan(what);
			spans.Add(new Span(what, start, end, flags));
		}

		public void RemoveSpan(Java.Lang.Object what)
		{
			spans.RemoveAll(s => s.What == what);
		}

		Span Find(Java.Lang.Object tag)
		{
			return spans.Find(s => s.What == tag);
		}

		public int GetSpanStart(Java.Lang.Object tag)
		{
			Span span = Find(tag);
			return span != null ? span.Start : -1;
		}

		public int GetSpanEnd(Java.Lang.Object tag)
		{
			Span span = Find(tag);
			return span != null ? span.End : -1;
		}

		public SpanTypes GetSpanFlags(Java.Lang.Object tag)
		{
			Span span = Find(tag);
			return span != null ? span.Flags : 0;
		}

		// The spans of a kind that touch a range, in the order they were set.
		public Java.Lang.Object[] GetSpans(int queryStart, int queryEnd, Java.Lang.Class kind)
		{
			List<Java.Lang.Object> found = new List<Java.Lang.Object>();
			foreach (Span span in spans)
				if (kind.Type.IsInstanceOfType(span.What) && span.Start <= queryEnd && span.End >= queryStart)
					found.Add(span.What);
			return found.ToArray();
		}

		internal T[] GetSpans<T>(int start, int end) where T : class
		{
			List<T> found = new List<T>();
			foreach (Span span in spans)
			{
				T what = span.What as T;
				if (what != null && span.Start <= end && span.End >= start)
					found.Add(what);
			}
			return found.ToArray();
		}
	}
}
