// Stand-in for Mono.Android's Java.Nio.BufferUnderflowException: a read past a buffer's limit.
namespace Java.Nio
{
	public partial class BufferUnderflowException : Java.Lang.RuntimeException
	{
	}
}
