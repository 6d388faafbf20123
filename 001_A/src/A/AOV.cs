/*
 * Declares an authentication contract whose operations mostly come in synchronous and
 * Task-returning pairs. Login takes two strings, a login provider with an ApplicationItem, or no
 * arguments, and each form yields a Pelvedor.Environment.LoginResult. A password-change pair
 * returns ApplicationUserAccountChangePasswordResult, and authorization-level checks return bools.
 * The read-only collection T exposes the login providers that the provider-based login forms
 * accept.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A {
  internal interface AOV {
    Pelvedor.Services.ApplicationUserAccountChangePasswordResult J(string I,string V);
    /// <summary>
    /// O is overloaded by arity: the one-string form returns Task&lt;bool&gt;, while the two-string
    /// form below is the asynchronous counterpart of J.
    /// </summary>
    Task<bool> O(string I);
    Task<Pelvedor.Services.ApplicationUserAccountChangePasswordResult> O(string I,string V);
    bool Q(Pelvedor.Environment.AuthorizationLevel I);
    /// <summary>
    /// The defaults V = true and G = "application" are bound at each call site from this interface,
    /// so callers typed as AOV get them whatever an implementation declares.
    /// </summary>
    bool Y(Pelvedor.Environment.AuthorizationLevel I,bool V= true,string G= "application");
    Task<bool> H(Pelvedor.Environment.AuthorizationLevel I,bool V= true,string G= "application");
    Pelvedor.Environment.LoginResult R(string I,string V);
    Task<Pelvedor.Environment.LoginResult> U(string I,string V);
    Pelvedor.Environment.LoginResult BI(Pelvedor.Services.ApplicationUserAccountLoginProvider I,Pelvedor.ApplicationItem V);
    Task<Pelvedor.Environment.LoginResult> SI(Pelvedor.Services.ApplicationUserAccountLoginProvider I,Pelvedor.ApplicationItem V);
    Pelvedor.Environment.LoginResult Z();
    Task<Pelvedor.Environment.LoginResult> N();
    bool X(string I);
    Task<bool> C(string I);
    /// <summary>
    /// D and EI share one five-argument list ending in an Action&lt;int,string,string&gt; callback;
    /// II and VI below take one string plus the same callback type.
    /// </summary>
    bool D(string I,string V,string G,string T,Action<int,string,string> J);
    Task<bool> EI(string I,string V,string G,string T,Action<int,string,string> J);
    bool II(string I,Action<int,string,string> V);
    Task<bool> VI(string I,Action<int,string,string> V);
    bool W(string I,string V,string G);
    ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> T { get;}
  }
}
