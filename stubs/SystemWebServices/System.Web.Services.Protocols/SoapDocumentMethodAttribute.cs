// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapDocumentMethodAttribute: on a method of a generated
// SOAP client, the SOAPAction and the names and namespaces of its request and response elements.
using System.Web.Services.Description;

namespace System.Web.Services.Protocols
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed partial class SoapDocumentMethodAttribute : Attribute
	{
		public SoapDocumentMethodAttribute()
		{
		}

		public SoapDocumentMethodAttribute(string action)
		{
			Action = action;
		}

		public string Action { get; set; }

		public string RequestNamespace { get; set; }

		public string ResponseNamespace { get; set; }

		public string RequestElementName { get; set; }

		public string ResponseElementName { get; set; }

		public SoapBindingUse Use { get; set; }

		public SoapParameterStyle ParameterStyle { get; set; }

		public bool OneWay { get; set; }
	}
}
