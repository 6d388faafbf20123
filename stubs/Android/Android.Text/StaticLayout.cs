// Stand-in for Mono.Android's Android.Text.StaticLayout: a Layout of text that does not change.
namespace Android.Text
{
	public partial class StaticLayout : Layout
	{
		public StaticLayout(Java.Lang.ICharSequence source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
			: base(source, paint, width, align, spacingmult, spacingadd)
		{
		}

		public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
			: this(new Java.Lang.String(source), paint, width, align, spacingmult, spacingadd, includepad)
		{
		}
	}
}
