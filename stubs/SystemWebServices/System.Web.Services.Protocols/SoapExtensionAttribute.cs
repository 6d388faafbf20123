// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapExtensionAttribute: put on a SOAP client's method,
// it names the SoapExtension that runs on that method's calls, and its priority among them (lower runs first).
namespace System.Web.Services.Protocols
{
	public abstract partial class SoapExtensionAttribute : Attribute
	{
		public abstract Type ExtensionType { get; }

		public abstract int Priority { get; set; }
	}
}
