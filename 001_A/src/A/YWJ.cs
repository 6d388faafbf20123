using System.CodeDom.Compiler;

namespace A
{
	[GeneratedCode("System.Web.Services", "4.0.30319.1")]
	internal delegate void ServiceCallCompletedEventHandler(object sender, VWJ e);
}
