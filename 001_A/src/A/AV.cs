using System.Collections.Generic;

namespace A {
  internal interface DUI {
    void PIV(CMI I);
  }

  /// <summary>
  /// Extends DUI with a list and an object-to-CMI lookup.
  /// </summary>
  internal interface KUI: DUI {
    System.Collections.IList HIV { get;}
    object QIV { get;}
    CMI YIV(object I);
  }
}
