// Stand-in for Mono.Android's Android.Graphics.Xfermode: how a paint blends with what is drawn below.
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Xfermode : Java.Lang.Object
	{
		internal virtual SKBlendMode BlendMode
		{
			get { return SKBlendMode.SrcOver; }
		}
	}
}
