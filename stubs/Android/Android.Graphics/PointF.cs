// Stand-in for Mono.Android's Android.Graphics.PointF: a float x,y pair.
namespace Android.Graphics
{
	public partial class PointF : Java.Lang.Object
	{
		public float X;
		public float Y;

		public PointF()
		{
		}

		public PointF(float x, float y)
		{
			X = x;
			Y = y;
		}

		public void Set(float x, float y)
		{
			X = x;
			Y = y;
		}
	}
}
