using System;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Pelvedor
{
	/// <summary>
	/// Makes a nine-patch of a plain bitmap: the columns from left to right and the rows from top to bottom
	/// stretch, the rest keeps its size. The chunk is written as Android serializes Res_png_9patch
	/// (little-endian), with no padding and no fixed colours.
	/// </summary>
	internal static class NinePatchBitmapFactory
	{
		const int NO_COLOR = 0x00000001;

		internal static NinePatchDrawable CreateNinePatchDrawable(BitmapDrawable drawable, int top, int left, int bottom, int right, string srcName = null)
		{
			var bitmap = drawable == null ? null : drawable.Bitmap;
			if (bitmap == null)
				return null;
			return new NinePatchDrawable(bitmap, CreateChunk(top, left, bottom, right), new Rect(0, 0, 0, 0), srcName);
		}

		static byte[] CreateChunk(int top, int left, int bottom, int right)
		{
			using (var stream = new MemoryStream())
			using (var writer = new BinaryWriter(stream))
			{
				// wasDeserialized, numXDivs, numYDivs, numColors
				writer.Write((byte)0);
				writer.Write((byte)2);
				writer.Write((byte)2);
				writer.Write((byte)9);
				// xDivsOffset and yDivsOffset (unused in the serialized form)
				writer.Write(0);
				writer.Write(0);
				// padding left, right, top, bottom
				writer.Write(0);
				writer.Write(0);
				writer.Write(0);
				writer.Write(0);
				// colorsOffset
				writer.Write(0);
				writer.Write(left);
				writer.Write(right);
				writer.Write(top);
				writer.Write(bottom);
				for (int i = 0; i < 9; i++)
					writer.Write(NO_COLOR);
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
