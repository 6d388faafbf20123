// Stand-in for Mono.Android's Android.Graphics.LinearGradient: a colour gradient along a line.
using System;
using System.Linq;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class LinearGradient : Shader
	{
		private readonly SKPoint start;
		private readonly SKPoint end;
		private readonly SKColor[] colors;
		private readonly float[] positions;
		private readonly TileMode tile;

		public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
		{
			if (colors == null || colors.Length < 2)
				throw new ArgumentException("needs >= 2 number of colors");
			if (positions != null && positions.Length != colors.Length)
				throw new ArgumentException("color and position arrays must be of equal length");
			start = new SKPoint(x0, y0);
			end = new SKPoint(x1, y1);
			this.colors = colors.Select(c => new SKColor(unchecked((uint)c))).ToArray();
			this.positions = positions;
			this.tile = tile;
		}

		public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
			: this(x0, y0, x1, y1, new int[] { color0, color1 }, null, tile)
		{
		}

		internal override SKShader CreateNative()
		{
			return positions == null
				? SKShader.CreateLinearGradient(start, end, colors, ToNative(tile))
				: SKShader.CreateLinearGradient(start, end, colors, positions, ToNative(tile));
		}
	}
}
