// Stand-in for Mono.Android's Java.Net.URISyntaxException: a string that is no URI.
namespace Java.Net
{
	public partial class URISyntaxException : Java.Lang.Exception
	{
		public URISyntaxException(string input, string reason) : base(reason + ": " + input)
		{
		}
	}
}
