// Stand-in for Mono.Android's Android.Graphics.PorterDuffXfermode: blends by one of the Porter-Duff modes.
using SkiaSharp;

namespace Android.Graphics
{
	public partial class PorterDuffXfermode : Xfermode
	{
		private readonly PorterDuff.Mode mode;

		public PorterDuffXfermode(PorterDuff.Mode mode)
		{
			this.mode = mode;
		}

		internal override SKBlendMode BlendMode
		{
			get { return PorterDuff.ToNative(mode); }
		}
	}
}
