namespace A {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    delegate void ServiceCompletedEventHandler(object sender, IRH e);
}
