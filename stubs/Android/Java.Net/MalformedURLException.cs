// Stand-in for Mono.Android's Java.Net.MalformedURLException: a string that is no URL of a known protocol.
namespace Java.Net
{
	public partial class MalformedURLException : Java.IO.IOException
	{
		public MalformedURLException(string message) : base(message)
		{
		}
	}
}
