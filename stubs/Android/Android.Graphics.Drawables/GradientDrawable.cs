// Stand-in for Mono.Android's Android.Graphics.Drawables.GradientDrawable: a rectangle (its corners rounded or not)
// filled with one colour or a linear gradient, with an optional (dashed) stroke, drawn through SkiaSharp.
using System;
using System.Linq;
using SkiaSharp;

namespace Android.Graphics.Drawables
{
	public partial class GradientDrawable : Drawable
	{
		public enum Orientation
		{
			TopBottom,
			TrBl,
			RightLeft,
			BrTl,
			BottomTop,
			BlTr,
			LeftRight,
			TlBr,
		}

		private Orientation orientation;
		private int[] colors;
		private Color? solidColor;
		private float cornerRadius;
		private float[] cornerRadii;
		private int strokeWidth = -1;
		private Color strokeColor;
		private float dashWidth, dashGap;
		private int width = -1, height = -1;
		private int alpha = 255;

		public GradientDrawable() : this(Orientation.TopBottom, null)
		{
		}

		public GradientDrawable(Orientation orientation, int[] colors)
		{
			this.orientation = orientation;
			this.colors = colors;
		}

		public void SetOrientation(Orientation orientation)
		{
			this.orientation = orientation;
			InvalidateSelf();
		}

		/// <summary>One colour for the whole fill; drops the gradient's colours.</summary>
		public void SetColor(int argb)
		{
			solidColor = new Color(argb);
			colors = null;
			InvalidateSelf();
		}

		/// <summary>The same radius at every corner of a rectangle; drops per-corner radii.</summary>
		public void SetCornerRadius(float radius)
		{
			cornerRadius = Math.Max(0, radius);
			cornerRadii = null;
			InvalidateSelf();
		}

		/// <summary>8 values, x and y for the top-left, top-right, bottom-right and bottom-left corners.</summary>
		public void SetCornerRadii(float[] radii)
		{
			if (radii != null && radii.Length < 8)
				throw new ArgumentException("radii[] needs 8 values");
			cornerRadii = radii;
			InvalidateSelf();
		}

		public void SetStroke(int width, Color color)
		{
			SetStroke(width, color, 0, 0);
		}

		/// <summary>A stroke along the outline; dashWidth above 0 dashes it with gaps of dashGap.</summary>
		public void SetStroke(int width, Color color, float dashWidth, float dashGap)
		{
			strokeWidth = width;
			strokeColor = color;
			this.dashWidth = dashWidth;
			this.dashGap = dashGap;
			InvalidateSelf();
		}

		/// <summary>The drawable's own size (its intrinsic size); -1 for none.</summary>
		public void SetSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public override int IntrinsicWidth
		{
			get { return width; }
		}

		public override int IntrinsicHeight
		{
			get { return height; }
		}

		public override int Alpha
		{
			get { return alpha; }
			set
			{
				alpha = Math.Max(0, Math.Min(value, 255));
				InvalidateSelf();
			}
		}

		public override int Opacity
		{
			get
			{
				bool opaqueFill = solidColor.HasValue ? solidColor.Value.A == 255 : colors != null && colors.All(c => ((c >> 24) & 0xff) == 255);
				return alpha == 255 && cornerRadius == 0 && cornerRadii == null && opaqueFill
					? (int)Format.Opaque : (int)Format.Translucent;
			}
		}

		private SKShader CreateGradient(SKRect r)
		{
			SKColor[] c = colors.Select(argb => new SKColor(unchecked((uint)argb))).ToArray();
			if (c.Length == 1)
				c = new[] { c[0], c[0] };
			SKPoint start, end;
			switch (orientation)
			{
				case Orientation.TrBl: start = new SKPoint(r.Right, r.Top); end = new SKPoint(r.Left, r.Bottom); break;
				case Orientation.RightLeft: start = new SKPoint(r.Right, r.Top); end = new SKPoint(r.Left, r.Top); break;
				case Orientation.BrTl: start = new SKPoint(r.Right, r.Bottom); end = new SKPoint(r.Left, r.Top); break;
				case Orientation.BottomTop: start = new SKPoint(r.Left, r.Bottom); end = new SKPoint(r.Left, r.Top); break;
				case Orientation.BlTr: start = new SKPoint(r.Left, r.Bottom); end = new SKPoint(r.Right, r.Top); break;
				case Orientation.LeftRight: start = new SKPoint(r.Left, r.Top); end = new SKPoint(r.Right, r.Top); break;
				case Orientation.TlBr: start = new SKPoint(r.Left, r.Top); end = new SKPoint(r.Right, r.Bottom); break;
				default: start = new SKPoint(r.Left, r.Top); end = new SKPoint(r.Left, r.Bottom); break;
			}
			return SKShader.CreateLinearGradient(start, end, c, SKShaderTileMode.Clamp);
		}

		private SKPath Outline(SKRect r)
		{
			var path = new SKPath();
			if (cornerRadii != null)
			{
				var rr = new SKRoundRect();
				rr.SetRectRadii(r, new[]
				{
					new SKPoint(cornerRadii[0], cornerRadii[1]), new SKPoint(cornerRadii[2], cornerRadii[3]),
					new SKPoint(cornerRadii[4], cornerRadii[5]), new SKPoint(cornerRadii[6], cornerRadii[7]),
				});
				path.AddRoundRect(rr);
			}
			else if (cornerRadius > 0)
				path.AddRoundRect(r, Math.Min(cornerRadius, Math.Min(r.Width, r.Height) / 2), Math.Min(cornerRadius, Math.Min(r.Width, r.Height) / 2));
			else
				path.AddRect(r);
			return path;
		}

		public override void Draw(Canvas canvas)
		{
			Rect b = Bounds;
			if (b.IsEmpty)
				return;
			SKCanvas c = canvas.Native;
			// The stroke is drawn inside the bounds: the outline is inset by half its width.
			float inset = strokeWidth > 0 ? strokeWidth / 2f : 0;
			SKRect r = new SKRect(b.Left + inset, b.Top + inset, b.Right - inset, b.Bottom - inset);
			SKColorFilter filter = ColorFilter == null ? null : ColorFilter.CreateNative();
			using (SKPath path = Outline(r))
			{
				if (solidColor.HasValue || colors != null)
				{
					using (var fill = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, ColorFilter = filter })
					{
						if (solidColor.HasValue)
							fill.Color = solidColor.Value.ToSKColor();
						else
						{
							fill.Color = SKColors.Black;
							fill.Shader = CreateGradient(r);
						}
						fill.Color = fill.Color.WithAlpha((byte)(fill.Color.Alpha * alpha / 255));
						c.DrawPath(path, fill);
					}
				}
				if (strokeWidth > 0)
				{
					using (var stroke = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = strokeWidth, ColorFilter = filter })
					{
						stroke.Color = strokeColor.ToSKColor().WithAlpha((byte)(strokeColor.A * alpha / 255));
						if (dashWidth > 0)
							stroke.PathEffect = SKPathEffect.CreateDash(new[] { dashWidth, dashGap }, 0);
						c.DrawPath(path, stroke);
					}
				}
			}
		}
	}
}
