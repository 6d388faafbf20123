// Stand-in for Mono.Android's Android.Media.MetadataKey: the fields of what plays.
namespace Android.Media
{
	public enum MetadataKey
	{
		Album = 1,
		Artist = 2,
		Author = 3,
		Title = 7,
		Duration = 9,
		Albumartist = 13,
		AlbumArtist = Albumartist,
	}
}
