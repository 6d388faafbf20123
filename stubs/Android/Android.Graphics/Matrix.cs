// Stand-in for Mono.Android's Android.Graphics.Matrix: a 3x3 transform, held in a SkiaSharp SKMatrix.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Matrix : Java.Lang.Object
	{
		internal SKMatrix Native = SKMatrix.Identity;

		public Matrix()
		{
		}

		public Matrix(Matrix src)
		{
			if (src != null)
				Native = src.Native;
		}

		public bool IsIdentity
		{
			get { return Native.IsIdentity; }
		}

		public void Reset()
		{
			Native = SKMatrix.Identity;
		}

		public void Set(Matrix src)
		{
			Native = src == null ? SKMatrix.Identity : src.Native;
		}

		public void SetScale(float sx, float sy)
		{
			Native = SKMatrix.CreateScale(sx, sy);
		}

		public void SetScale(float sx, float sy, float px, float py)
		{
			Native = SKMatrix.CreateScale(sx, sy, px, py);
		}

		public void SetTranslate(float dx, float dy)
		{
			Native = SKMatrix.CreateTranslation(dx, dy);
		}

		// Pre: the new transform applies first (M' = M * T); Post: it applies last (M' = T * M).
		public bool PreScale(float sx, float sy)
		{
			Native = Native.PreConcat(SKMatrix.CreateScale(sx, sy));
			return true;
		}

		public bool PostScale(float sx, float sy)
		{
			Native = Native.PostConcat(SKMatrix.CreateScale(sx, sy));
			return true;
		}

		public bool PostScale(float sx, float sy, float px, float py)
		{
			Native = Native.PostConcat(SKMatrix.CreateScale(sx, sy, px, py));
			return true;
		}

		public bool PreTranslate(float dx, float dy)
		{
			Native = Native.PreConcat(SKMatrix.CreateTranslation(dx, dy));
			return true;
		}

		public bool PostTranslate(float dx, float dy)
		{
			Native = Native.PostConcat(SKMatrix.CreateTranslation(dx, dy));
			return true;
		}

		public bool PostRotate(float degrees)
		{
			Native = Native.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
			return true;
		}

		public bool PostRotate(float degrees, float px, float py)
		{
			Native = Native.PostConcat(SKMatrix.CreateRotationDegrees(degrees, px, py));
			return true;
		}

		public bool PreConcat(Matrix other)
		{
			Native = Native.PreConcat(other.Native);
			return true;
		}

		/// <summary>Maps the rectangle in place to the bounds of its mapped corners; true when it stays a rectangle.</summary>
		public bool MapRect(RectF rect)
		{
			SKRect r = Native.MapRect(rect.ToSKRect());
			rect.Set(r.Left, r.Top, r.Right, r.Bottom);
			return Native.SkewX == 0 && Native.SkewY == 0;
		}

		/// <summary>Maps x,y pairs in place.</summary>
		public void MapPoints(float[] pts)
		{
			for (int i = 0; i + 1 < pts.Length; i += 2)
			{
				SKPoint p = Native.MapPoint(pts[i], pts[i + 1]);
				pts[i] = p.X;
				pts[i + 1] = p.Y;
			}
		}

		/// <summary>The 9 values row by row: scaleX, skewX, transX, skewY, scaleY, transY, persp0, persp1, persp2.</summary>
		public void GetValues(float[] values)
		{
			Native.GetValues(values);
		}

		public const int MscaleX = 0;
		public const int MscaleY = 4;
	}
}
