using System.CodeDom.Compiler;
using System.Web.Services;
using System.Xml.Serialization;

namespace A
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    internal delegate void QSW(object sender, RSW e);
}
