// Stand-in for Mono.Android's Android.Media.BitmapKey: the picture of what plays.
namespace Android.Media
{
	public enum BitmapKey
	{
		Artwork = 100,
		EditorArtwork = Artwork,
	}
}
