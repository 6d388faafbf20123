using System.CodeDom.Compiler;

namespace Pelvedor.IxvoVo
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void PelvedorMethodCompletedEventHandler(object sender, PelvedorMethodCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetApplicationUpdatesCompletedEventHandler(object sender, GetApplicationUpdatesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetDesignerInfoCompletedEventHandler(object sender, GetDesignerInfoCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);
}
