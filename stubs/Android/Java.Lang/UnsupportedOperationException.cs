// Stand-in for Mono.Android's Java.Lang.UnsupportedOperationException (minimal, for the view stand-in; the owner's file replaces it).
namespace Java.Lang
{
	public partial class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException(string message) : base(message)
		{
		}
	}
}
