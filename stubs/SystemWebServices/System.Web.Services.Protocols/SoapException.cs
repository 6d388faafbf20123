// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapException: a SOAP fault that the server answered
// with, carrying its fault code, actor and detail.
using System.Xml;

namespace System.Web.Services.Protocols
{
	public partial class SoapException : SystemException
	{
		public static readonly XmlQualifiedName ClientFaultCode = new XmlQualifiedName("Client", "http://schemas.xmlsoap.org/soap/envelope/");
		public static readonly XmlQualifiedName ServerFaultCode = new XmlQualifiedName("Server", "http://schemas.xmlsoap.org/soap/envelope/");

		public SoapException(string message, XmlQualifiedName code) : this(message, code, null, null)
		{
		}

		public SoapException(string message, XmlQualifiedName code, string actor, XmlNode detail) : base(message)
		{
			Code = code ?? XmlQualifiedName.Empty;
			Actor = actor ?? string.Empty;
			Detail = detail;
		}

		public XmlQualifiedName Code { get; private set; }

		public string Actor { get; private set; }

		public XmlNode Detail { get; private set; }
	}
}
