namespace A {
  using System.ComponentModel;

  // The arguments of MFV (YAX.cs), a web-service call's completion: its results, error, cancellation and state.
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services","4.0.30319.1")]
  internal sealed class TFV : AsyncCompletedEventArgs {

    private object[] results;

    internal TFV(object[] results,System.Exception exception,bool cancelled,object userState) :
        base(exception,cancelled,userState) {
      this.results = results;
    }
  }
}
