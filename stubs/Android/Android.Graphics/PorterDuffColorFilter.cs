// Stand-in for Mono.Android's Android.Graphics.PorterDuffColorFilter: blends one colour over each pixel by a mode
// (SrcIn tints, for example).
using SkiaSharp;

namespace Android.Graphics
{
	public partial class PorterDuffColorFilter : ColorFilter
	{
		private readonly Color color;
		private readonly PorterDuff.Mode mode;

		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			this.color = color;
			this.mode = mode;
		}

		internal override SKColorFilter CreateNative()
		{
			return SKColorFilter.CreateBlendMode(color.ToSKColor(), PorterDuff.ToNative(mode));
		}
	}
}
