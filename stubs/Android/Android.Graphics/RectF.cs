// Stand-in for Mono.Android's Android.Graphics.RectF: a rectangle of float edges.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class RectF : Java.Lang.Object
	{
		public float Left;
		public float Top;
		public float Right;
		public float Bottom;

		public RectF()
		{
		}

		public RectF(float left, float top, float right, float bottom)
		{
			Set(left, top, right, bottom);
		}

		public RectF(RectF r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public void Set(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void Set(RectF src)
		{
			Set(src.Left, src.Top, src.Right, src.Bottom);
		}

		public float Width()
		{
			return Right - Left;
		}

		public float Height()
		{
			return Bottom - Top;
		}

		public float CenterX()
		{
			return (Left + Right) * 0.5f;
		}

		public float CenterY()
		{
			return (Top + Bottom) * 0.5f;
		}

		public bool IsEmpty
		{
			get { return Left >= Right || Top >= Bottom; }
		}

		public void Offset(float dx, float dy)
		{
			Left += dx;
			Right += dx;
			Top += dy;
			Bottom += dy;
		}

		public void OffsetTo(float newLeft, float newTop)
		{
			Offset(newLeft - Left, newTop - Top);
		}

		public void Inset(float dx, float dy)
		{
			Left += dx;
			Top += dy;
			Right -= dx;
			Bottom -= dy;
		}

		public bool Contains(float x, float y)
		{
			return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
		}

		public void SetEmpty()
		{
			Set(0, 0, 0, 0);
		}

		internal SKRect ToSKRect()
		{
			return new SKRect(Left, Top, Right, Bottom);
		}

		public override string ToString()
		{
			return "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")";
		}
	}
}
