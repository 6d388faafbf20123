// Stand-in for Mono.Android's Android.Graphics.Drawables.Shapes.OvalShape: an oval filling the shape's size.
namespace Android.Graphics.Drawables.Shapes
{
	public partial class OvalShape : RectShape
	{
		public override void Draw(Canvas canvas, Paint paint)
		{
			canvas.DrawOval(Rect(), paint);
		}
	}
}
