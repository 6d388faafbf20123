/*
 * Builds a vertical LinearGradient shader for a ShapeDrawable from colors fixed at construction. A
 * single color is doubled so the gradient still has two stops, and positions pass through
 * unchanged.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Pelvedor.Drawables
{
    internal sealed class GradientShaderFactory : ShapeDrawable.ShaderFactory
    {
        private int[] colors;
        private float[] positions;

        public GradientShaderFactory(int[] colors)
        {
            Initialize(colors, null);
        }

        public GradientShaderFactory(int[] colors, float[] positions)
        {
            Initialize(colors, positions);
        }

        private void Initialize(int[] colors, float[] positions)
        {
            if (colors == null || colors.Length == 0)
            {
                return;
            }

            // LinearGradient needs at least two colors, so one color becomes two equal stops and
            // gives a solid fill.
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

            // A null positions array makes Android space the colors evenly.
            this.positions = positions;
        }

        public override Shader Resize(int width, int height)
        {
            // Both x coordinates are 0, so width is ignored and the gradient runs from top to
            // height.
            return new LinearGradient(0, 0, 0, height, colors, positions, Shader.TileMode.Repeat);
        }
    }
}
