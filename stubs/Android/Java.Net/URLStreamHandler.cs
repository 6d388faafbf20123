// Stand-in for Mono.Android's Java.Net.URLStreamHandler: opens the connections of one URL protocol.
namespace Java.Net
{
	public abstract partial class URLStreamHandler : Java.Lang.Object
	{
		protected virtual int DefaultPort
		{
			get { return -1; }
		}

		protected abstract URLConnection OpenConnection(URL u);

		internal URLConnection Open(URL u)
		{
			return OpenConnection(u);
		}
	}
}
