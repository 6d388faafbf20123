// Stand-in for .NET Framework's System.Web.Services.Description.SoapBindingUse: how a SOAP message's parts are written.
namespace System.Web.Services.Description
{
	public enum SoapBindingUse
	{
		Default = 0,
		Encoded = 1,
		Literal = 2,
	}
}
