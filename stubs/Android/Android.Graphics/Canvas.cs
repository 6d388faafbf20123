// Stand-in for Mono.Android's Android.Graphics.Canvas: draws into a Bitmap through a SkiaSharp SKCanvas. A canvas
// made without a bitmap draws nowhere until SetBitmap gives it one.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Canvas : Java.Lang.Object
	{
		private SKCanvas native;
		private Bitmap bitmap;

		public Canvas()
		{
			native = new SKNoDrawCanvas(0, 0);
		}

		public Canvas(Bitmap bitmap)
		{
			SetBitmap(bitmap);
		}

		public void SetBitmap(Bitmap bitmap)
		{
			if (bitmap != null && !bitmap.IsMutable)
				throw new InvalidOperationException("Immutable bitmap passed to Canvas constructor");
			if (native != null)
				native.Dispose();
			this.bitmap = bitmap;
			native = bitmap == null ? new SKNoDrawCanvas(0, 0) : new SKCanvas(bitmap.Native);
		}

		internal SKCanvas Native
		{
			get { return native; }
		}

		public int Width
		{
			get { return bitmap == null ? 0 : bitmap.Width; }
		}

		public int Height
		{
			get { return bitmap == null ? 0 : bitmap.Height; }
		}

		public int Save()
		{
			return native.Save();
		}

		public void Restore()
		{
			if (native.SaveCount <= 1)
				throw new InvalidOperationException("Underflow in restore - more restores than saves");
			native.Restore();
		}

		public void RestoreToCount(int saveCount)
		{
			native.RestoreToCount(saveCount);
		}

		public void Translate(float dx, float dy)
		{
			native.Translate(dx, dy);
		}

		public void Scale(float sx, float sy)
		{
			native.Scale(sx, sy);
		}

		public void Scale(float sx, float sy, float px, float py)
		{
			native.Scale(sx, sy, px, py);
		}

		public void Rotate(float degrees)
		{
			native.RotateDegrees(degrees);
		}

		public void Rotate(float degrees, float px, float py)
		{
			native.RotateDegrees(degrees, px, py);
		}

		public void Concat(Matrix matrix)
		{
			if (matrix != null)
				native.Concat(matrix.Native);
		}

		public Matrix Matrix
		{
			get
			{
				var m = new Matrix();
				m.Native = native.TotalMatrix;
				return m;
			}
			set { native.SetMatrix(value == null ? SKMatrix.Identity : value.Native); }
		}

		/// <summary>The clip's bounds in the canvas's current coordinates.</summary>
		public Rect ClipBounds
		{
			get
			{
				SKRect r = native.LocalClipBounds;
				return new Rect((int)System.Math.Floor(r.Left), (int)System.Math.Floor(r.Top), (int)System.Math.Ceiling(r.Right), (int)System.Math.Ceiling(r.Bottom));
			}
		}

		public bool GetClipBounds(Rect bounds)
		{
			bounds.Set(ClipBounds);
			return !bounds.IsEmpty;
		}

		public bool ClipRect(Rect rect)
		{
			native.ClipRect(rect.ToSKRect());
			return !native.IsClipEmpty;
		}

		public bool ClipRect(RectF rect)
		{
			native.ClipRect(rect.ToSKRect());
			return !native.IsClipEmpty;
		}

		public bool ClipRect(float left, float top, float right, float bottom)
		{
			native.ClipRect(new SKRect(left, top, right, bottom));
			return !native.IsClipEmpty;
		}

		/// <summary>Fills the whole clip with the colour, replacing what is there (source-over for translucent colours).</summary>
		public void DrawColor(Color color)
		{
			native.DrawColor(color.ToSKColor(), SKBlendMode.SrcOver);
		}

		public void DrawColor(Color color, PorterDuff.Mode mode)
		{
			native.DrawColor(color.ToSKColor(), PorterDuff.ToNative(mode));
		}

		public void DrawPath(Path path, Paint paint)
		{
			native.DrawPath(path.Native, paint.Native);
		}

		public void DrawRect(RectF rect, Paint paint)
		{
			native.DrawRect(rect.ToSKRect(), paint.Native);
		}

		public void DrawRect(Rect rect, Paint paint)
		{
			native.DrawRect(rect.ToSKRect(), paint.Native);
		}

		public void DrawRect(float left, float top, float right, float bottom, Paint paint)
		{
			native.DrawRect(new SKRect(left, top, right, bottom), paint.Native);
		}

		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
		{
			native.DrawRoundRect(rect.ToSKRect(), rx, ry, paint.Native);
		}

		public void DrawOval(RectF oval, Paint paint)
		{
			native.DrawOval(oval.ToSKRect(), paint.Native);
		}

		public void DrawCircle(float cx, float cy, float radius, Paint paint)
		{
			native.DrawCircle(cx, cy, radius, paint.Native);
		}

		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
		{
			using (SKImage image = SKImage.FromBitmap(bitmap.Native))
				native.DrawImage(image, left, top, Sampling(paint), paint == null ? null : paint.Native);
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
		{
			DrawBitmap(bitmap, src, dst.ToSKRect(), paint);
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
		{
			DrawBitmap(bitmap, src, dst.ToSKRect(), paint);
		}

		private void DrawBitmap(Bitmap bitmap, Rect src, SKRect dst, Paint paint)
		{
			SKRect s = src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : src.ToSKRect();
			using (SKImage image = SKImage.FromBitmap(bitmap.Native))
				native.DrawImage(image, s, dst, Sampling(paint), paint == null ? null : paint.Native);
		}

		public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
		{
			native.Save();
			Concat(matrix);
			DrawBitmap(bitmap, 0, 0, paint);
			native.Restore();
		}

		private static SKSamplingOptions Sampling(Paint paint)
		{
			return Bitmap.Sampling(paint != null && paint.FilterBitmap);
		}

		/// <summary>Text with its baseline at y, aligned on x by the paint's TextAlign.</summary>
		public void DrawText(string text, float x, float y, Paint paint)
		{
			if (string.IsNullOrEmpty(text))
				return;
			using (SKFont font = paint.CreateFont())
				native.DrawText(text, x, y, paint.NativeAlign, font, paint.Native);
		}

		/// <summary>Text along the path: hOffset along it from its start, vOffset across it (down is positive).</summary>
		public void DrawTextOnPath(string text, Path path, float hOffset, float vOffset, Paint paint)
		{
			if (string.IsNullOrEmpty(text))
				return;
			using (SKFont font = paint.CreateFont())
				native.DrawTextOnPath(text, path.Native, new SKPoint(hOffset, vOffset), true, font, paint.Native);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && native != null)
				native.Flush();
			base.Dispose(disposing);
		}
	}
}
