// Stand-in for Mono.Android's Android.Manifest: the app names it in a using directive (an alias or using static) and uses nothing of it.
namespace Android
{
	public sealed partial class Manifest
	{
	}
}
