// Stand-in for Mono.Android's Java.Lang.OutOfMemoryError: the heap full.
namespace Java.Lang
{
	public partial class OutOfMemoryError : Throwable
	{
		public OutOfMemoryError()
		{
		}

		public OutOfMemoryError(string message) : base(message)
		{
		}
	}
}
