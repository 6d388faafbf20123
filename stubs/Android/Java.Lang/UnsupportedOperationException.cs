// Stand-in for Mono.Android's Java.Lang.UnsupportedOperationException: an operation an object does not offer.
namespace Java.Lang
{
	public partial class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException(string message) : base(message)
		{
		}
	}
}
