// Stand-in for Mono.Android's Java.Util.SimpleTimeZone: the app names it in a using directive (an alias or using static) and uses nothing of it.
namespace Java.Util
{
	public sealed partial class SimpleTimeZone
	{
	}
}
