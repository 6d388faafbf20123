// Stand-in for Mono.Android's Java.Lang.RuntimeException: an unchecked Java exception.
namespace Java.Lang
{
	public partial class RuntimeException : Exception
	{
		public RuntimeException()
		{
		}

		public RuntimeException(string message) : base(message)
		{
		}

		public RuntimeException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
