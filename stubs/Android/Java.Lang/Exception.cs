// Stand-in for Mono.Android's Java.Lang.Exception: a Java exception.
namespace Java.Lang
{
	public partial class Exception : Throwable
	{
		public Exception()
		{
		}

		public Exception(string message) : base(message)
		{
		}

		public Exception(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
