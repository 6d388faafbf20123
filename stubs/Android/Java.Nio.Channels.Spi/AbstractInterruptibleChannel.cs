// Stand-in for Mono.Android's Java.Nio.Channels.Spi.AbstractInterruptibleChannel: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Nio.Channels.Spi
{
	internal static partial class AbstractInterruptibleChannel
	{
	}
}
