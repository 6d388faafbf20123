// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapMessageStage: the point of a SOAP call at which a
// SoapExtension's ProcessMessage is called.
namespace System.Web.Services.Protocols
{
	public enum SoapMessageStage
	{
		BeforeSerialize = 1,
		AfterSerialize = 2,
		BeforeDeserialize = 4,
		AfterDeserialize = 8,
	}
}
