// Stand-in for Mono.Android's Android.Media.Orientation: the values of the EXIF orientation tag.
namespace Android.Media
{
	public enum Orientation
	{
		Normal = 1,
	}
}
