using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Pelvedor.Core
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
	internal delegate void ServiceCallCompletedEventHandler(object sender, SVX e);
}
