/*
 * Declares a contract with five J overloads that take a string and, optionally, a string or Uri
 * and a further string. The W and Y overloads accept a CMSList, CMSListContent or ApplicationItem
 * and report through an EventHandler<CompletedEventArgs>. Read-only String and Boolean properties
 * complete the contract.
 */
using System;
using Pelvedor;

namespace A {
  internal interface DXI{
    bool H ();
    void J(string I);
    void J(string I, string V);
    /// <summary>
    /// The Uri overloads mirror the string ones, letting callers pass an already parsed System.Uri
    /// instead of text.
    /// </summary>
    void J(string I, Uri V);
    void J(string I, string V, string G);
    void J(string I, Uri V, string G);
    bool O ();
    /// <summary>
    /// Results come back through EventHandler&lt;Pelvedor.CompletedEventArgs&gt;.
    /// </summary>
    void W(Pelvedor.CMSList I, EventHandler<Pelvedor.CompletedEventArgs> V);
    void W(CMSListContent I, EventHandler<Pelvedor.CompletedEventArgs> V);
    void W(Pelvedor.ApplicationItem I, EventHandler<Pelvedor.CompletedEventArgs> V);
    bool Q ();
    /// <summary>
    /// Y covers the same three subject types as W but adds a string argument before the completion
    /// handler.
    /// </summary>
    void Y(Pelvedor.CMSList I, string V, EventHandler<Pelvedor.CompletedEventArgs> G);
    void Y(CMSListContent I, string V, EventHandler<Pelvedor.CompletedEventArgs> G);
    void Y(Pelvedor.ApplicationItem I, string V, EventHandler<Pelvedor.CompletedEventArgs> G);
    String I { get;}
    Boolean V { get;}
    Boolean G { get;}
    Boolean T { get;}
  }
}
