using Android.Runtime;
using Android.Graphics;
using Android.Widget;
using Android.Graphics.Drawables;

namespace Pelvedor.Helpers {
	/// <summary>
	/// User interface gradient shader.
	/// </summary>
	class UIGradientShader : ShapeDrawable.ShaderFactory {
		/// <summary>
		/// The colors.
		/// </summary>
		private int[] colors;

		/// <summary>
		/// The positions.
		/// </summary>
		private float[] positions;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.Helpers.UIGradientShader"/> class.
		/// </summary>
		/// <param name="colors">Colors.</param>
		public UIGradientShader(int[] colors) {
			init(colors, null);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.Helpers.UIGradientShader"/> class.
		/// </summary>
		/// <param name="colors">Colors.</param>
		/// <param name="positions">Positions.</param>
		public UIGradientShader(int[] colors, float[] positions) {
			init(colors, positions);
		}

		/// <summary>
		/// Init the specified colors and positions.
		/// </summary>
		/// <param name="colors">Colors.</param>
		/// <param name="positions">Positions.</param>
		private void init(int[] colors, float[] positions) {
			// Null or empty colors leave both fields unset, so Resize would then build a gradient
			// from a null color array.
			if (colors == null || colors.Length == 0)
				return;
			// LinearGradient needs at least two colors; one color is doubled, giving a solid fill.
			if (colors.Length == 1) {
				this.colors = new int[]{ colors [0], colors [0] };
			} else {
				this.colors = colors;
			}
			this.positions = positions;
		}

		/// <summary>
		/// Resize the specified width and height.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public override Shader Resize (int width, int height) {
            // The gradient runs top to bottom along the height only; width is ignored. Positions,
            // when given, must match the colors length.
            return new LinearGradient(0, 0, 0, height, colors, positions, Shader.TileMode.Repeat);
		}
	}
}
