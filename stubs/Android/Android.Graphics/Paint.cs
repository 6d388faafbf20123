// Stand-in for Mono.Android's Android.Graphics.Paint: how to draw (colour, style, stroke, text, shader), held in
// a SkiaSharp SKPaint and SKFont.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Paint : Java.Lang.Object
	{
		public enum Style
		{
			Fill,
			Stroke,
			FillAndStroke,
		}

		public enum Join
		{
			Miter,
			Round,
			Bevel,
		}

		public enum Cap
		{
			Butt,
			Round,
			Square,
		}

		public enum Align
		{
			Left,
			Center,
			Right,
		}

		private readonly SKPaint native = new SKPaint();
		private PaintFlags flags;
		private Typeface typeface;
		private Shader shader;
		private Xfermode xfermode;
		private ColorFilter colorFilter;

		public Paint() : this((PaintFlags)0)
		{
		}

		public Paint(PaintFlags flags)
		{
			TextSize = 12;
			Flags = flags;
		}

		public Paint(Paint paint)
		{
			Set(paint);
		}

		public void Set(Paint src)
		{
			Flags = src.Flags;
			native.Color = src.native.Color;
			native.Style = src.native.Style;
			native.StrokeWidth = src.native.StrokeWidth;
			native.StrokeJoin = src.native.StrokeJoin;
			native.StrokeCap = src.native.StrokeCap;
			native.StrokeMiter = src.native.StrokeMiter;
			xfermode = src.xfermode;
			colorFilter = src.colorFilter;
			TextSize = src.TextSize;
			TextAlign = src.TextAlign;
			typeface = src.typeface;
			shader = src.shader;
		}

		public PaintFlags Flags
		{
			get { return flags; }
			set
			{
				flags = value;
				native.IsAntialias = (value & PaintFlags.AntiAlias) != 0;
				native.IsDither = (value & PaintFlags.Dither) != 0;
			}
		}

		public bool AntiAlias
		{
			get { return (flags & PaintFlags.AntiAlias) != 0; }
			set { SetFlag(PaintFlags.AntiAlias, value); }
		}

		public bool Dither
		{
			get { return (flags & PaintFlags.Dither) != 0; }
			set { SetFlag(PaintFlags.Dither, value); }
		}

		public bool FilterBitmap
		{
			get { return (flags & PaintFlags.FilterBitmap) != 0; }
			set { SetFlag(PaintFlags.FilterBitmap, value); }
		}

		public bool LinearText
		{
			get { return (flags & PaintFlags.LinearText) != 0; }
			set { SetFlag(PaintFlags.LinearText, value); }
		}

		public bool FakeBoldText
		{
			get { return (flags & PaintFlags.FakeBoldText) != 0; }
			set { SetFlag(PaintFlags.FakeBoldText, value); }
		}

		private void SetFlag(PaintFlags flag, bool on)
		{
			Flags = on ? flags | flag : flags & ~flag;
		}

		public Color Color
		{
			get { return Color.FromSKColor(native.Color); }
			set { native.Color = value.ToSKColor(); }
		}

		/// <summary>The colour's alpha, 0..255.</summary>
		public int Alpha
		{
			get { return native.Color.Alpha; }
			set { native.Color = native.Color.WithAlpha((byte)Math.Max(0, Math.Min(value, 255))); }
		}

		public void SetStyle(Style style)
		{
			native.Style = style == Style.Fill ? SKPaintStyle.Fill : style == Style.Stroke ? SKPaintStyle.Stroke : SKPaintStyle.StrokeAndFill;
		}

		public float StrokeWidth
		{
			get { return native.StrokeWidth; }
			set { native.StrokeWidth = value; }
		}

		public Join StrokeJoin
		{
			get { return (Join)(int)native.StrokeJoin; }
			set { native.StrokeJoin = (SKStrokeJoin)(int)value; }
		}

		public Cap StrokeCap
		{
			get { return (Cap)(int)native.StrokeCap; }
			set { native.StrokeCap = (SKStrokeCap)(int)value; }
		}

		public float TextSize { get; set; }

		public Align TextAlign { get; set; }

		public Typeface Typeface
		{
			get { return typeface; }
			set { typeface = value; }
		}

		public Typeface SetTypeface(Typeface typeface)
		{
			this.typeface = typeface;
			return typeface;
		}

		public Shader Shader
		{
			get { return shader; }
		}

		public Shader SetShader(Shader shader)
		{
			this.shader = shader;
			return shader;
		}

		public Xfermode SetXfermode(Xfermode xfermode)
		{
			this.xfermode = xfermode;
			return xfermode;
		}

		public ColorFilter SetColorFilter(ColorFilter filter)
		{
			colorFilter = filter;
			return filter;
		}

		/// <summary>The width of the text in this paint's font and size.</summary>
		public float MeasureText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			using (SKFont font = CreateFont())
				return font.MeasureText(text);
		}

		/// <summary>The bounds of the text drawn at (0,0) on its baseline.</summary>
		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			using (SKFont font = CreateFont())
			{
				SKRect r;
				font.MeasureText(text.Substring(start, end - start), out r);
				bounds.Set((int)Math.Floor(r.Left), (int)Math.Floor(r.Top), (int)Math.Ceiling(r.Right), (int)Math.Ceiling(r.Bottom));
			}
		}

		/// <summary>Ascent (negative), descent, and so on of the current font and size.</summary>
		public float Ascent()
		{
			using (SKFont font = CreateFont())
				return font.Metrics.Ascent;
		}

		public float Descent()
		{
			using (SKFont font = CreateFont())
				return font.Metrics.Descent;
		}

		internal SKFont CreateFont()
		{
			Typeface face = typeface ?? Typeface.Default;
			var font = new SKFont(face.NativeFace, TextSize)
			{
				Embolden = FakeBoldText || face.FakeBold,
				SkewX = face.IsItalic ? -0.25f : 0,
				Edging = AntiAlias ? SKFontEdging.Antialias : SKFontEdging.Alias,
			};
			return font;
		}

		/// <summary>The SKPaint to draw with, its shader, blend mode and colour filter brought up to date.</summary>
		internal SKPaint Native
		{
			get
			{
				native.Shader = shader == null ? null : shader.Native;
				native.BlendMode = xfermode == null ? SKBlendMode.SrcOver : xfermode.BlendMode;
				native.ColorFilter = colorFilter == null ? null : colorFilter.CreateNative();
				return native;
			}
		}

		internal SKTextAlign NativeAlign
		{
			get { return TextAlign == Align.Center ? SKTextAlign.Center : TextAlign == Align.Right ? SKTextAlign.Right : SKTextAlign.Left; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				native.Dispose();
			base.Dispose(disposing);
		}
	}
}
