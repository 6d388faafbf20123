// Stand-in for Mono.Android's Android.Webkit.ClientError: why a page failed to load.
namespace Android.Webkit
{
	public enum ClientError
	{
		Unknown = -1,
		Connect = -6,
		Timeout = -8,
		FileNotFound = -14,
	}
}
