using System;
using Pelvedor;

namespace A {
  /// <summary>
  /// J takes the target as a string or a Uri, with optional extra strings.
  /// </summary>
  internal interface DXI{
    bool H ();
    void J(string I);
    void J(string I, string V);
    void J(string I, Uri V);
    void J(string I, string V, string G);
    void J(string I, Uri V, string G);
    bool O ();
    /// <summary>
    /// Results come back through EventHandler&lt;Pelvedor.CompletedEventArgs&gt;.
    /// </summary>
    void W(BTI I, EventHandler<Pelvedor.CompletedEventArgs> V);
    void W(CMSListContent I, EventHandler<Pelvedor.CompletedEventArgs> V);
    void W(CMI I, EventHandler<Pelvedor.CompletedEventArgs> V);
    bool Q ();
    void Y(BTI I, string V, EventHandler<Pelvedor.CompletedEventArgs> G);
    void Y(CMSListContent I, string V, EventHandler<Pelvedor.CompletedEventArgs> G);
    void Y(CMI I, string V, EventHandler<Pelvedor.CompletedEventArgs> G);
    String I { get;}
    Boolean V { get;}
    Boolean G { get;}
    Boolean T { get;}
  }
}
