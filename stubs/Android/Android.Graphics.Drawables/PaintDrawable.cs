// Stand-in for Mono.Android's Android.Graphics.Drawables.PaintDrawable: a ShapeDrawable of one colour, a rectangle
// whose corners can be rounded.
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
	public partial class PaintDrawable : ShapeDrawable
	{
		public PaintDrawable()
		{
		}

		public PaintDrawable(Color color)
		{
			Paint.Color = color;
		}

		/// <summary>The same radius at every corner; 0 or less gives square corners.</summary>
		public void SetCornerRadius(float radius)
		{
			float[] radii = null;
			if (radius > 0)
				radii = new[] { radius, radius, radius, radius, radius, radius, radius, radius };
			SetCornerRadii(radii);
		}

		/// <summary>8 values (x,y per corner from the top-left, clockwise), or null for square corners.</summary>
		public void SetCornerRadii(float[] radii)
		{
			Shape = radii == null ? null : new RoundRectShape(radii, null, null);
		}
	}
}
