// Stand-in for Mono.Android's Java.Lang.IllegalStateException: a call at the wrong time.
namespace Java.Lang
{
	public partial class IllegalStateException : RuntimeException
	{
		public IllegalStateException()
		{
		}

		public IllegalStateException(string message) : base(message)
		{
		}
	}
}
