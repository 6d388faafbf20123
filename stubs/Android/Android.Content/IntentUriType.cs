// Stand-in for Mono.Android's Android.Content.IntentUriType: how Intent.ParseUri reads a URI.
namespace Android.Content
{
	public enum IntentUriType
	{
		None = 0,
		Scheme = 1,
	}
}
