// Stand-in for Mono.Android's Android.Webkit.MixedContentHandling: whether a secure page may load insecure content.
namespace Android.Webkit
{
	public enum MixedContentHandling
	{
		AlwaysAllow = 0,
		NeverAllow = 1,
		CompatibilityMode = 2,
	}
}
