// Stand-in for Mono.Android's Xamarin.Android.Net.AndroidClientHandler: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Xamarin.Android.Net
{
	internal static partial class AndroidClientHandler
	{
	}
}
