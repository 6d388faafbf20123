// Stand-in for Mono.Android's Java.Lang.NoSuchMethodError: a method missing on this platform level.
namespace Java.Lang
{
	public partial class NoSuchMethodError : Throwable
	{
		public NoSuchMethodError()
		{
		}

		public NoSuchMethodError(string message) : base(message)
		{
		}
	}
}
