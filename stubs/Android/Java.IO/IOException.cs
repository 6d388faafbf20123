// Stand-in for Mono.Android's Java.IO.IOException: a failed read or write.
namespace Java.IO
{
	public partial class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message)
		{
		}
	}
}
