namespace Pelvedor.SollevanUsage
{
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    internal delegate void GetContentUpdateCompletedEventHandler(object sender, GetContentUpdateCompletedEventArgs e);
}
