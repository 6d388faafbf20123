/*
 * Paints a rectangle shape with a UIGradientShader built from the given colors, with dithering
 * turned on to soften banding between color steps.
 */
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;

namespace Pelvedor.Helpers
{
  internal class UIGradientDrawable : PaintDrawable
  {
    public UIGradientDrawable (int[] colors)
    {
      UIGradientShader shader = new UIGradientShader (colors);
      this.Shape = new RectShape ();
      this.SetShaderFactory (shader);
      this.SetDither (true);
		}
	}
}
