// Stand-in for Mono.Android's Java.Lang.NoClassDefFoundError (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class NoClassDefFoundError : LinkageError
	{
		public NoClassDefFoundError(string message) : base(message)
		{
		}
	}
}
