// Stand-in for Mono.Android's Android.Media.MediaCrypto: decryption for a codec; the app passes none.
namespace Android.Media
{
	public sealed partial class MediaCrypto : Java.Lang.Object
	{
		MediaCrypto()
		{
		}
	}
}
