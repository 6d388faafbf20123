// Stand-in for Mono.Android's Android.Util.Size: a width and a height.
namespace Android.Util
{
	public sealed partial class Size : Java.Lang.Object
	{
		public Size(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }

		public int Height { get; private set; }
	}
}
