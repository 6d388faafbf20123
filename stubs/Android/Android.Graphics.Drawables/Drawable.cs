// Stand-in for Mono.Android's Android.Graphics.Drawables.Drawable (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics.Drawables
{
	public abstract partial class Drawable : Java.Lang.Object
	{
		public abstract void Draw(Canvas canvas);
	}
}
