// Stand-in for Mono.Android's Java.Lang.Error (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class Error : Throwable
	{
		public Error(string message) : base(message)
		{
		}
	}
}
