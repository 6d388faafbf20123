// Stand-in for Mono.Android's Java.Lang.IncompatibleClassChangeError (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class IncompatibleClassChangeError : LinkageError
	{
		public IncompatibleClassChangeError(string message) : base(message)
		{
		}
	}
}
