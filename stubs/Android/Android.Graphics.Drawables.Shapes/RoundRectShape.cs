// Stand-in for Mono.Android's Android.Graphics.Drawables.Shapes.RoundRectShape: a rounded rectangle, with an optional
// rounded hole inset from its edges (a frame).
using System;

namespace Android.Graphics.Drawables.Shapes
{
	public partial class RoundRectShape : RectShape
	{
		private readonly float[] outerRadii;
		private readonly RectF inset;
		private readonly float[] innerRadii;
		private readonly Path path = new Path();

		/// <summary>outerRadii and innerRadii: 8 values (x,y per corner from the top-left, clockwise) or null for
		/// square corners; inset: the hole's distance from each edge, or null for no hole.</summary>
		public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii)
		{
			if (outerRadii != null && outerRadii.Length < 8)
				throw new ArgumentException("outer radii must have >= 8 values");
			if (innerRadii != null && innerRadii.Length < 8)
				throw new ArgumentException("inner radii must have >= 8 values");
			this.outerRadii = outerRadii;
			this.inset = inset;
			this.innerRadii = innerRadii;
		}

		protected override void OnResize(float width, float height)
		{
			base.OnResize(width, height);
			path.Reset();
			path.SetFillType(Path.FillType.EvenOdd);
			RectF outer = new RectF(0, 0, width, height);
			if (outerRadii != null)
				path.AddRoundRect(outer, outerRadii, Path.Direction.Cw);
			else
				path.AddRect(outer, Path.Direction.Cw);
			if (inset != null)
			{
				var inner = new RectF(inset.Left, inset.Top, width - inset.Right, height - inset.Bottom);
				if (inner.Width() < width && inner.Height() < height)
				{
					if (innerRadii != null)
						path.AddRoundRect(inner, innerRadii, Path.Direction.Ccw);
					else
						path.AddRect(inner, Path.Direction.Ccw);
				}
			}
		}

		public override void Draw(Canvas canvas, Paint paint)
		{
			canvas.DrawPath(path, paint);
		}
	}
}
