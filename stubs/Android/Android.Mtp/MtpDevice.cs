// Stand-in for Mono.Android's Android.Mtp.MtpDevice: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Mtp
{
	internal static partial class MtpDevice
	{
	}
}
