// Stand-in for Mono.Android's Java.Nio.BufferOverflowException: a write past a buffer's limit.
namespace Java.Nio
{
	public partial class BufferOverflowException : Java.Lang.RuntimeException
	{
	}
}
