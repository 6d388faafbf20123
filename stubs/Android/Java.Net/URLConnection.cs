// Stand-in for Mono.Android's Java.Net.URLConnection: a connection to the resource a URL names.
namespace Java.Net
{
	public abstract partial class URLConnection : Java.Lang.Object
	{
		protected URLConnection(URL url)
		{
			URL = url;
		}

		public URL URL { get; }

		public abstract System.IO.Stream InputStream { get; }
	}
}
