/*
 * A shader factory that paints a vertical linear gradient from the top to the given height and
 * repeats beyond it. A single color is doubled because a gradient needs two, and a null or empty
 * array leaves the colors unset.
 */
using Android.Graphics.Drawables;
using Android.Graphics;

namespace A
{
	internal sealed class YQU : ShapeDrawable.ShaderFactory
	{
		private int[] colors;
		private float[] positions;

		public YQU(int[] colors)
		{
			Initialize(colors, null);
		}

		public YQU(int[] colors, float[] positions)
		{
			Initialize(colors, positions);
		}

		private void Initialize(int[] colors, float[] positions)
		{
			if (colors == null || colors.Length == 0)
			{
				return;
			}

			if (colors.Length == 1)
			{
				this.colors = new int[2];
				this.colors[0] = colors[0];
				this.colors[1] = colors[0];
			}
			else
			{
				this.colors = colors;
			}
			this.positions = positions;
		}

		public override Shader Resize(int width, int height)
		{
			return new LinearGradient(0, 0, 0, height, colors, positions, Android.Graphics.Shader.TileMode.Repeat);
		}
	}
}
