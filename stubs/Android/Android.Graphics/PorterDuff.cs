// Stand-in for Mono.Android's Android.Graphics.PorterDuff: the blend modes, handed on to SkiaSharp's.
using SkiaSharp;

namespace Android.Graphics
{
	public partial class PorterDuff : Java.Lang.Object
	{
		public enum Mode
		{
			Clear,
			Src,
			Dst,
			SrcOver,
			DstOver,
			SrcIn,
			DstIn,
			SrcOut,
			DstOut,
			SrcAtop,
			DstAtop,
			Xor,
			Darken,
			Lighten,
			Multiply,
			Screen,
			Add,
			Overlay,
		}

		internal static SKBlendMode ToNative(Mode mode)
		{
			switch (mode)
			{
				case Mode.Clear: return SKBlendMode.Clear;
				case Mode.Src: return SKBlendMode.Src;
				case Mode.Dst: return SKBlendMode.Dst;
				case Mode.DstOver: return SKBlendMode.DstOver;
				case Mode.SrcIn: return SKBlendMode.SrcIn;
				case Mode.DstIn: return SKBlendMode.DstIn;
				case Mode.SrcOut: return SKBlendMode.SrcOut;
				case Mode.DstOut: return SKBlendMode.DstOut;
				case Mode.SrcAtop: return SKBlendMode.SrcATop;
				case Mode.DstAtop: return SKBlendMode.DstATop;
				case Mode.Xor: return SKBlendMode.Xor;
				case Mode.Darken: return SKBlendMode.Darken;
				case Mode.Lighten: return SKBlendMode.Lighten;
				case Mode.Multiply: return SKBlendMode.Modulate;
				case Mode.Screen: return SKBlendMode.Screen;
				case Mode.Add: return SKBlendMode.Plus;
				case Mode.Overlay: return SKBlendMode.Overlay;
				default: return SKBlendMode.SrcOver;
			}
		}
	}
}
