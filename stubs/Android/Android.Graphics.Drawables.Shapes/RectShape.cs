// Stand-in for Mono.Android's Android.Graphics.Drawables.Shapes.RectShape: a rectangle filling the shape's size.
namespace Android.Graphics.Drawables.Shapes
{
	public partial class RectShape : Shape
	{
		private readonly RectF rect = new RectF();

		protected RectF Rect()
		{
			return rect;
		}

		protected override void OnResize(float width, float height)
		{
			rect.Set(0, 0, width, height);
		}

		public override void Draw(Canvas canvas, Paint paint)
		{
			canvas.DrawRect(rect, paint);
		}
	}
}
