// Stand-in for Mono.Android's Android.Text.Method.LinkMovementMethod: a tap on a ClickableSpan of the text runs its
// OnClick. The stand-in has no glyph positions: the text is taken to fill the view's lines evenly, and the tap
// falls on the character at its share of them.
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace Android.Text.Method
{
	public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		static LinkMovementMethod instance;

		public static IMovementMethod Instance
		{
			get { return instance ?? (instance = new LinkMovementMethod()); }
		}

		public virtual bool OnTouchEvent(TextView widget, ISpannable buffer, MotionEvent e)
		{
			if (e.Action != MotionEventActions.Up)
				return e.Action == MotionEventActions.Down && LinkAt(widget, buffer, e) != null;
			ClickableSpan link = LinkAt(widget, buffer, e);
			if (link == null)
				return false;
			link.OnClick(widget);
			return true;
		}

		static ClickableSpan LinkAt(TextView widget, ISpannable buffer, MotionEvent e)
		{
			SpannableStringInternal spans = buffer as SpannableStringInternal;
			if (spans == null || buffer.Length() == 0)
				return null;
			ClickableSpan[] links = spans.GetSpans<ClickableSpan>(0, buffer.Length());
			if (links.Length <= 1)
				return links.Length == 1 ? links[0] : null;
			int lineHeight = System.Math.Max(1, widget.LineHeight);
			int rows = System.Math.Max(1, widget.Height / lineHeight);
			int row = System.Math.Min(rows - 1, System.Math.Max(0, (int)(e.GetY() / lineHeight)));
			float share = widget.Width > 0 ? (row + e.GetX() / widget.Width) / rows : 0;
			int offset = System.Math.Min(buffer.Length() - 1, System.Math.Max(0, (int)(share * buffer.Length())));
			ClickableSpan[] under = spans.GetSpans<ClickableSpan>(offset, offset);
			return under.Length > 0 ? under[0] : null;
		}
	}
}
