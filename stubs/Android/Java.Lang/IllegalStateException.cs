// Stand-in for Mono.Android's Java.Lang.IllegalStateException (minimal, for the view stand-in; the owner's file replaces it).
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
