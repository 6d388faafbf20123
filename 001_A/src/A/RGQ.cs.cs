using System.CodeDom.Compiler;
namespace A
{
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    internal delegate void ServiceCallCompletedEventHandler(object sender, SGQ e);
}
