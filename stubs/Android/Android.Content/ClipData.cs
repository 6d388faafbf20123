// Stand-in for Mono.Android's Android.Content.ClipData: the app names it in a using directive (an alias or using static) and uses nothing of it.
namespace Android.Content
{
	public sealed partial class ClipData
	{
	}
}
