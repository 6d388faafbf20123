// Stand-in for Mono.Android's Java.Lang.Throwable (minimal; the JNI stand-in throws it).
namespace Java.Lang
{
	public partial class Throwable : global::System.Exception
	{
		public Throwable(string message) : base(message)
		{
		}
	}
}
