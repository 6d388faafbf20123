// Stand-in for Mono.Android's Android.Graphics.Drawables.NinePatchDrawable: a bitmap stretched only in the regions
// that its nine-patch chunk marks as stretchable (Android's serialized Res_png_9patch, little-endian), drawn as a
// SkiaSharp lattice. A bitmap with no chunk stretches whole.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Android.Graphics.Drawables
{
	public partial class NinePatchDrawable : Drawable
	{
		private readonly Bitmap bitmap;
		private readonly int[] xDivs;
		private readonly int[] yDivs;
		private readonly Rect padding;
		private readonly Paint paint = new Paint(PaintFlags.FilterBitmap);

		public NinePatchDrawable(Bitmap bitmap, byte[] chunk, Rect padding, string srcName)
		{
			this.bitmap = bitmap;
			this.padding = padding == null ? new Rect() : new Rect(padding);
			xDivs = new int[0];
			yDivs = new int[0];
			// Header: wasDeserialized, numXDivs, numYDivs, numColors (1 byte each), xDivsOffset, yDivsOffset,
			// 4 paddings, colorsOffset (4-byte ints: 32 bytes in all), then the x divs, y divs and colours.
			if (chunk != null && chunk.Length >= 32)
			{
				int nx = chunk[1], ny = chunk[2];
				if (32 + (nx + ny) * 4 <= chunk.Length)
				{
					xDivs = Divs(chunk, 32, nx, bitmap.Width);
					yDivs = Divs(chunk, 32 + nx * 4, ny, bitmap.Height);
				}
			}
		}

		/// <summary>The divs kept strictly increasing and inside the bitmap, as a lattice needs them.</summary>
		private static int[] Divs(byte[] chunk, int offset, int count, int limit)
		{
			var divs = new List<int>();
			for (int i = 0; i < count; i++)
			{
				int d = BitConverter.ToInt32(chunk, offset + i * 4);
				if (d >= 0 && d < limit && (divs.Count == 0 || d > divs[divs.Count - 1]))
					divs.Add(d);
			}
			return divs.ToArray();
		}

		public override int IntrinsicWidth
		{
			get { return bitmap.Width; }
		}

		public override int IntrinsicHeight
		{
			get { return bitmap.Height; }
		}

		public override bool GetPadding(Rect padding)
		{
			padding.Set(this.padding);
			return (padding.Left | padding.Top | padding.Right | padding.Bottom) != 0;
		}

		public override int Alpha
		{
			get { return paint.Alpha; }
			set { paint.Alpha = value; }
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
			paint.SetColorFilter(colorFilter);
			base.SetColorFilter(colorFilter);
		}

		public override void Draw(Canvas canvas)
		{
			Rect b = Bounds;
			using (SKImage image = SKImage.FromBitmap(bitmap.Native))
			{
				if (xDivs.Length == 0 && yDivs.Length == 0)
					canvas.Native.DrawImage(image, b.ToSKRect(), Bitmap.Sampling(true), paint.Native);
				else
					canvas.Native.DrawImageLattice(image, new SKLattice { XDivs = xDivs, YDivs = yDivs }, b.ToSKRect(), paint.Native);
			}
		}
	}
}
