// Stand-in for Mono.Android's Java.Lang.Exception (minimal, for the view stand-in; the owner's file replaces it).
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
