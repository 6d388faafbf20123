using System;
using System.Collections.Generic;

namespace A {
  /// <summary>
  /// Attribute applies to all members.
  /// </summary>
  [Pelvedor.Preserve(AllMembers = true)]
  internal interface CLI<I> where I: XLI {
    event A.FailedHandler EBI;

    event VUI DVI;

    List<I> SGV { get;}
    void DF();
  }

  /// <summary>
  /// V passes a string; G carries no arguments.
  /// </summary>
  internal interface OCI {
    string W { get;}
    void Q(Pelvedor.PropertyBag I);
    void Y();

    event Action<string> V;

    event Action G;
    void H();
  }
}
