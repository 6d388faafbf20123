// Stand-in for .NET Framework's System.Web.Services.Protocols.WebClientProtocol: the URL and timeout of a web service
// client.
using System.ComponentModel;

namespace System.Web.Services.Protocols
{
	public abstract partial class WebClientProtocol : Component
	{
		protected WebClientProtocol()
		{
		}

		public string Url { get; set; }

		// Milliseconds to wait for the whole answer; -1 waits without end.
		public int Timeout { get; set; } = 100000;
	}
}
