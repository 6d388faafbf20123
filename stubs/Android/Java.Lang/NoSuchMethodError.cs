// Stand-in for Mono.Android's Java.Lang.NoSuchMethodError (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class NoSuchMethodError : IncompatibleClassChangeError
	{
		public NoSuchMethodError(string message) : base(message)
		{
		}
	}
}
