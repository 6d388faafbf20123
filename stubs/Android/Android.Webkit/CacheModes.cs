// Stand-in for Mono.Android's Android.Webkit.CacheModes: how a WebView uses its cache.
namespace Android.Webkit
{
	public enum CacheModes
	{
		LoadDefault = -1,
	}
}
