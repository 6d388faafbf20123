// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapExtension: code that runs at each stage of a SOAP
// call and may put a stream of its own in front of the request and the response (ChainStream).
using System.IO;

namespace System.Web.Services.Protocols
{
	public abstract partial class SoapExtension
	{
		public virtual Stream ChainStream(Stream stream)
		{
			return stream;
		}

		public abstract object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute);

		public abstract object GetInitializer(Type serviceType);

		public abstract void Initialize(object initializer);

		public abstract void ProcessMessage(SoapMessage message);
	}
}
