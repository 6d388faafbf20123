// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapMessage: one SOAP request or response as the
// extensions see it: its stage, the URL and SOAPAction of the call, its method and the stream it is written to or read from.
using System.IO;

namespace System.Web.Services.Protocols
{
	public abstract partial class SoapMessage
	{
		internal SoapMessage()
		{
		}

		public SoapMessageStage Stage { get; internal set; }

		public abstract string Url { get; }

		// The SOAPAction of the call.
		public string Action { get; internal set; }

		public abstract LogicalMethodInfo MethodInfo { get; }

		public Stream Stream { get; internal set; }
	}
}
