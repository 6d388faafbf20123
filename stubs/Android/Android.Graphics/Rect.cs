// Stand-in for Mono.Android's Android.Graphics.Rect (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public sealed partial class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}
}
