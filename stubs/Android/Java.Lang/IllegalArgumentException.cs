// Stand-in for Mono.Android's Java.Lang.IllegalArgumentException: a call with an argument it cannot take.
namespace Java.Lang
{
	public partial class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException()
		{
		}

		public IllegalArgumentException(string message) : base(message)
		{
		}
	}
}
