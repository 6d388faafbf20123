// Stand-in for .NET Framework's System.Web.Services.Protocols.LogicalMethodInfo: the method of a SOAP client that a
// call goes through, as SoapExtension.GetInitializer sees it.
using System.Reflection;

namespace System.Web.Services.Protocols
{
	public sealed partial class LogicalMethodInfo
	{
		public LogicalMethodInfo(MethodInfo methodInfo)
		{
			MethodInfo = methodInfo;
		}

		public MethodInfo MethodInfo { get; private set; }

		public string Name
		{
			get { return MethodInfo.Name; }
		}
	}
}
