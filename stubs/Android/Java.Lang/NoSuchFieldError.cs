// Stand-in for Mono.Android's Java.Lang.NoSuchFieldError (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class NoSuchFieldError : IncompatibleClassChangeError
	{
		public NoSuchFieldError(string message) : base(message)
		{
		}
	}
}
