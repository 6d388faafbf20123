// Stand-in for Mono.Android's Android.Graphics.Point: an int x,y pair.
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

		public void Set(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
