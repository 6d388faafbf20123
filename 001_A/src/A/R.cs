using Android.Graphics.Drawables;
using System;

namespace A
{
	/// <summary>
	/// Gradient drawable.
	/// A rectangle painted with a vertical linear gradient of the given colors.
	/// </summary>
	sealed class AEC : PaintDrawable
	{		
		public AEC(int[] colors)
		{

			var factory = new TEC(colors);
			// A plain rectangle, with no rounded corners.
			Shape = new global::Android.Graphics.Drawables.Shapes.RectShape ();
			// A shader factory lets the gradient be rebuilt for the drawable's actual size on each
			// resize.
			SetShaderFactory (factory);

			SetDither (true);
		}
	}

	/// <summary>
	/// Linear shader supporter
	/// This factory creates the vertical linear gradient used by the gradient drawables.
	/// </summary>
	sealed class TEC : ShapeDrawable.ShaderFactory
	{
		int[] _colors;
		float[] _positions;

		public TEC(int[] colors) {

			Init (colors, null);
		}
		public TEC(int[] colors, float[] positions) {

			Init (colors, positions);
		}
	
		void Init(int[] colors, float[] positions)
		{
			// Null or empty colors leave _colors unset.
			if (colors == null || colors.Length==0)
				return;
			// LinearGradient needs at least two colors, so a single color is doubled to give a
			// flat fill.
			if (colors.Length == 1) {
				_colors = new int[2];
				_colors [0] = colors [0];
				_colors [1] = colors [0];
			} else {
				_colors = colors;
			}	

			_positions = positions;
		}
		/// <summary>
		/// Resize the specified width and height.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public override global::Android.Graphics.Shader Resize(int width, int height)
		{
			// The gradient runs vertically from the top to height. With null positions, the colors
			// are spaced evenly.
			return new global::Android.Graphics.LinearGradient (0, 0, 0, height ,_colors, _positions, global::Android.Graphics.Shader.TileMode.Repeat );
		}
	}

	/// <summary>
	/// Stateful drawable.
	/// </summary>
    sealed class VEC : StateListDrawable
    {
        public VEC(nint h, Android.Runtime.JniHandleOwnership transfer) : base(h, transfer) { }
        public VEC(int[] normalColors, int[] focusedColors, int[] pressedColors=null) {
			var normal = new AEC (normalColors);	
			var focus = new AEC (focusedColors);
			// Without pressed colors, the focused drawable is reused for the pressed state.
			var pressed = pressedColors==null? focus: new AEC(pressedColors);

			var color_focused = 16842908;
			var color_pressed = 16842919;

            // StateListDrawable uses the first matching entry, so focus wins over pressed when
            // both apply. Negative values require the state to be absent, so normal shows only
            // when neither applies.
            AddState(new int[] { color_focused }, focus);
            AddState(new int[] { color_pressed }, pressed);
            AddState(new int[] { -color_pressed, -color_focused }, normal);
		}

        public VEC(Drawable _drawable, Drawable _focusDrawable, Drawable _pressedDrawable = null)
        {
            // A missing pressed drawable falls back to the focus drawable. The entries are ordered
            // as in the color constructor.
            _pressedDrawable = _pressedDrawable == null ? _focusDrawable : _pressedDrawable;

			var color_focused = 16842908;
			var color_pressed = 16842919;

            AddState(new int[] { color_focused }, _focusDrawable);
            AddState(new int[] { color_pressed }, _pressedDrawable);
            AddState(new int[] {  -color_pressed, -color_focused } ,_drawable);
        }
	}
}
