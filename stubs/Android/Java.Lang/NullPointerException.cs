// Stand-in for Mono.Android's Java.Lang.NullPointerException (minimal, for the view stand-in; the owner's file replaces it).
namespace Java.Lang
{
	public partial class NullPointerException : RuntimeException
	{
		public NullPointerException(string message) : base(message)
		{
		}
	}
}
