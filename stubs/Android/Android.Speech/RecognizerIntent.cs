// Stand-in for Mono.Android's Android.Speech.RecognizerIntent: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Speech
{
	internal static partial class RecognizerIntent
	{
	}
}
