// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapParameterStyle: whether a SOAP method's parameters
// sit in an element named after the method (Wrapped) or straight in the Body (Bare).
namespace System.Web.Services.Protocols
{
	public enum SoapParameterStyle
	{
		Default = 0,
		Bare = 1,
		Wrapped = 2,
	}
}
