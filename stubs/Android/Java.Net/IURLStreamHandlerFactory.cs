// Stand-in for Mono.Android's Java.Net.IURLStreamHandlerFactory: makes the handler of a URL protocol.
using Android.Runtime;

namespace Java.Net
{
	public partial interface IURLStreamHandlerFactory : IJavaObject
	{
		URLStreamHandler CreateURLStreamHandler(string protocol);
	}
}
