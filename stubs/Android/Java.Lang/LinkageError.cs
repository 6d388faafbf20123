// Stand-in for Mono.Android's Java.Lang.LinkageError (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class LinkageError : Error
	{
		public LinkageError(string message) : base(message)
		{
		}
	}
}
