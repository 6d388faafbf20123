/*
 * Interface for user-account operations: a collection of login providers, a password change,
 * authorization-level checks, several login forms and string-based calls. Most members come as a
 * blocking method paired with a Task-returning twin, such as H and N, U and O, and C and W.
 */
namespace A
{
  using System;
  using System.Collections.ObjectModel;
  using System.Threading.Tasks;
  using Pelvedor;
  using Pelvedor.Services;

  interface JXV
  {
    ReadOnlyCollection<ApplicationUserAccountLoginProvider> I { get; }

    /// <summary>
    /// V and the two-string overload of J form the blocking and Task-returning pair for the
    /// password change.
    /// </summary>
    Pelvedor.Services.ApplicationUserAccountChangePasswordResult V(string I, string V);

    Task<bool> J(string I);

    Task<Pelvedor.Services.ApplicationUserAccountChangePasswordResult> J(string I, string V);

    /// <summary>
    /// R takes only a level; Y adds a bool that defaults to true, and G is its Task form.
    /// </summary>
    bool R(Pelvedor.Environment.AuthorizationLevel I);

    bool Y(Pelvedor.Environment.AuthorizationLevel I, bool V = true);

    Task<bool> G(Pelvedor.Environment.AuthorizationLevel I, bool V = true);

    Pelvedor.Environment.LoginResult H(string I, string V);

    Task<Pelvedor.Environment.LoginResult> N(string I, string V);

    Pelvedor.Environment.LoginResult U(ApplicationUserAccountLoginProvider I, Pelvedor.ApplicationItem V);

    Task<Pelvedor.Environment.LoginResult> O(ApplicationUserAccountLoginProvider I, Pelvedor.ApplicationItem V);

    Pelvedor.Environment.LoginResult C();

    Task<Pelvedor.Environment.LoginResult> W();

    bool Z(string I);

    Task<bool> D(string I);

    /// <summary>
    /// T and its Task form X take six strings and an Action&lt;int, string, string&gt; callback.
    /// </summary>
    bool T(string I, string V, string J, string R, string Y, string G, Action<int, string, string> H);

    Task<bool> X(string I, string V, string J, string R, string Y, string G, Action<int, string, string> H);

    /// <summary>
    /// Q and its Task form BI take one string and the same callback shape.
    /// </summary>
    bool Q(string I, Action<int, string, string> V);

    Task<bool> BI(string I, Action<int, string, string> V);
  }
}
