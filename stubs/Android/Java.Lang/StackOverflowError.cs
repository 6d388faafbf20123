// Stand-in for Mono.Android's Java.Lang.StackOverflowError: the stack full.
namespace Java.Lang
{
	public partial class StackOverflowError : Throwable
	{
		public StackOverflowError()
		{
		}

		public StackOverflowError(string message) : base(message)
		{
		}
	}
}
