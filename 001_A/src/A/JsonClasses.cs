using Newtonsoft.Json.Linq;

namespace A
{
	#region interface
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
	internal delegate void ServiceCallCompletedEventHandler (object sender, global::Pelvedor.Core.SVX e); 
	#endregion
}
