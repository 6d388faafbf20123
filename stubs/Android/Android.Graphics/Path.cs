// Stand-in for Mono.Android's Android.Graphics.Path: lines and curves, held in a SkiaSharp SKPath.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Path : Java.Lang.Object
	{
		public enum Direction
		{
			Cw,
			Ccw,
		}

		public enum FillType
		{
			Winding,
			EvenOdd,
			InverseWinding,
			InverseEvenOdd,
		}

		internal readonly SKPath Native;

		public Path()
		{
			Native = new SKPath();
		}

		public Path(Path src)
		{
			Native = src == null ? new SKPath() : new SKPath(src.Native);
		}

		/// <summary>True while the path holds no verbs, not even a MoveTo.</summary>
		public bool IsEmpty
		{
			get { return Native.IsEmpty; }
		}

		public void MoveTo(float x, float y)
		{
			Native.MoveTo(x, y);
		}

		public void LineTo(float x, float y)
		{
			Native.LineTo(x, y);
		}

		public void QuadTo(float x1, float y1, float x2, float y2)
		{
			Native.QuadTo(x1, y1, x2, y2);
		}

		public void Close()
		{
			Native.Close();
		}

		public void AddCircle(float x, float y, float radius, Direction dir)
		{
			Native.AddCircle(x, y, radius, ToNative(dir));
		}

		public void AddRect(RectF rect, Direction dir)
		{
			Native.AddRect(rect.ToSKRect(), ToNative(dir));
		}

		public void AddRect(float left, float top, float right, float bottom, Direction dir)
		{
			Native.AddRect(new SKRect(left, top, right, bottom), ToNative(dir));
		}

		public void AddOval(RectF oval, Direction dir)
		{
			Native.AddOval(oval.ToSKRect(), ToNative(dir));
		}

		public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
		{
			Native.AddRoundRect(rect.ToSKRect(), rx, ry, ToNative(dir));
		}

		/// <summary>radii: 8 values, x and y for the top-left, top-right, bottom-right and bottom-left corners.</summary>
		public void AddRoundRect(RectF rect, float[] radii, Direction dir)
		{
			if (radii == null || radii.Length < 8)
				throw new ArgumentException("radii[] needs 8 values");
			var rr = new SKRoundRect();
			rr.SetRectRadii(rect.ToSKRect(), new[]
			{
				new SKPoint(radii[0], radii[1]), new SKPoint(radii[2], radii[3]),
				new SKPoint(radii[4], radii[5]), new SKPoint(radii[6], radii[7]),
			});
			Native.AddRoundRect(rr, ToNative(dir));
		}

		public void AddPath(Path src)
		{
			Native.AddPath(src.Native);
		}

		public void AddPath(Path src, float dx, float dy)
		{
			Native.AddPath(src.Native, dx, dy);
		}

		public void Offset(float dx, float dy)
		{
			Native.Offset(dx, dy);
		}

		public void Transform(Matrix matrix)
		{
			Native.Transform(matrix.Native);
		}

		/// <summary>Clears the path and its fill type.</summary>
		public void Reset()
		{
			Native.Reset();
		}

		/// <summary>Clears the lines and curves but keeps the fill type (and, on Android, the memory).</summary>
		public void Rewind()
		{
			Native.Rewind();
		}

		public void SetFillType(FillType ft)
		{
			Native.FillType = (SKPathFillType)(int)ft;
		}

		/// <summary>The bounds of the path's points and control points (exact is ignored, as on Android).</summary>
		public void ComputeBounds(RectF bounds, bool exact)
		{
			SKRect r = Native.Bounds;
			bounds.Set(r.Left, r.Top, r.Right, r.Bottom);
		}

		private static SKPathDirection ToNative(Direction dir)
		{
			return dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Native.Dispose();
			base.Dispose(disposing);
		}
	}
}
