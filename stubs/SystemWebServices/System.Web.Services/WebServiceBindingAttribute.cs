// Stand-in for .NET Framework's System.Web.Services.WebServiceBindingAttribute: on a generated SOAP client, names its
// binding and the XML namespace its messages use when a method names none.
using System;

namespace System.Web.Services
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
	public sealed partial class WebServiceBindingAttribute : Attribute
	{
		public WebServiceBindingAttribute()
		{
		}

		public string Name { get; set; }

		public string Namespace { get; set; } = "http://tempuri.org/";
	}
}
