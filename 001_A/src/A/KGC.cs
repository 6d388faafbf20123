namespace A
{
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    internal delegate void KGC(object sender, XGC e);
}
