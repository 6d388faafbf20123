// Stand-in for Mono.Android's Java.Lang.NullPointerException: a null dereference in Java code.
namespace Java.Lang
{
	public partial class NullPointerException : RuntimeException
	{
		public NullPointerException()
		{
		}

		public NullPointerException(string message) : base(message)
		{
		}
	}
}
