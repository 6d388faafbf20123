// Stand-in for Mono.Android's Android.Graphics.Drawables.BitmapDrawable (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics.Drawables
{
	public partial class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; private set; }

		public override void Draw(Canvas canvas)
		{
		}
	}
}
