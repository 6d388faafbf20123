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
    /// Results come back through EventHandler&lt;WMI&gt;.
    /// </summary>
    void W(BTI I, EventHandler<WMI> V);
    void W(CMSListContent I, EventHandler<WMI> V);
    void W(CMI I, EventHandler<WMI> V);
    bool Q ();
    void Y(BTI I, string V, EventHandler<WMI> G);
    void Y(CMSListContent I, string V, EventHandler<WMI> G);
    void Y(CMI I, string V, EventHandler<WMI> G);
    String I { get;}
    Boolean V { get;}
    Boolean G { get;}
    Boolean T { get;}
  }
}
