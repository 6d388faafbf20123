// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapClientMessage: the SoapMessage of a call made by a
// SoapHttpClientProtocol.
namespace System.Web.Services.Protocols
{
	public sealed partial class SoapClientMessage : SoapMessage
	{
		readonly string url;
		readonly LogicalMethodInfo method;

		internal SoapClientMessage(LogicalMethodInfo method, string url, string action)
		{
			this.method = method;
			this.url = url;
			Action = action;
		}

		public override string Url
		{
			get { return url; }
		}

		public override LogicalMethodInfo MethodInfo
		{
			get { return method; }
		}
	}
}
