// Stand-in for Mono.Android's Android.Graphics.Drawables.Shapes.Shape: a shape of a given size that draws itself
// with a Paint, from (0,0).
namespace Android.Graphics.Drawables.Shapes
{
	public abstract partial class Shape : Java.Lang.Object
	{
		public float Width { get; private set; }
		public float Height { get; private set; }

		public abstract void Draw(Canvas canvas, Paint paint);

		/// <summary>Sets the size (negative sizes count as 0) and lets the shape fit itself to it.</summary>
		public void Resize(float width, float height)
		{
			width = width < 0 ? 0 : width;
			height = height < 0 ? 0 : height;
			if (Width != width || Height != height)
			{
				Width = width;
				Height = height;
				OnResize(width, height);
			}
		}

		protected virtual void OnResize(float width, float height)
		{
		}
	}
}
