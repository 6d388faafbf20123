using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A {
  /// <summary>
  /// Most members come as a blocking and a Task-returning pair with the same parameters.
  /// </summary>
  internal interface AOV {
    WOV J(string I,string V);
    Task<bool> O(string I);
    Task<WOV> O(string I,string V);
    bool Q(TT.AuthorizationLevel I);
    /// <summary>
    /// V defaults to true and G to "application" in both the blocking and async forms.
    /// </summary>
    bool Y(TT.AuthorizationLevel I,bool V= true,string G= "application");
    Task<bool> H(TT.AuthorizationLevel I,bool V= true,string G= "application");
    TT.KB R(string I,string V);
    Task<TT.KB> U(string I,string V);
    TT.KB BI(Pelvedor.Services.ApplicationUserAccountLoginProvider I,CMI V);
    Task<TT.KB> SI(Pelvedor.Services.ApplicationUserAccountLoginProvider I,CMI V);
    TT.KB Z();
    Task<TT.KB> N();
    bool X(string I);
    Task<bool> C(string I);
    bool D(string I,string V,string G,string T,Action<int,string,string> J);
    Task<bool> EI(string I,string V,string G,string T,Action<int,string,string> J);
    bool II(string I,Action<int,string,string> V);
    Task<bool> VI(string I,Action<int,string,string> V);
    bool W(string I,string V,string G);
    /// <summary>
    /// Read-only view of the login providers.
    /// </summary>
    ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> T { get;}
  }
}
