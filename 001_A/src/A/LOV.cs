using System;

namespace A {
  /// <summary>
  /// Every overload takes two strings first.
  /// </summary>
  internal interface LOV {
    void I(string I,string V);
    void I(string I,string V,NOV G);
    void I(string I,string V,int G);
    void I(string I,string V,NOV G,int T);
    void I(string I,string V,Action<int> G,params string[] T);
  }
}
