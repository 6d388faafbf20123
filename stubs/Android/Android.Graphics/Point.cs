// Stand-in for Mono.Android's Android.Graphics.Point (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public partial class Point : Java.Lang.Object
	{
		public int X;
		public int Y;

		public Point()
		{
		}

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
