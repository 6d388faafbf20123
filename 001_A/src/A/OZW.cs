/*
 * Account and login contract that lists login providers, returns password-change results, checks
 * AuthorizationLevel and returns LoginResult values. Most calls have a Task twin with the same
 * parameters: Q and R, O and T, H and N, VE and JE, U and X, C and G, Y and IE, EE and WE.
 */
using Pelvedor.Services;
using static Pelvedor.Environment;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
namespace A {
	internal interface OZW {
		ReadOnlyCollection<ApplicationUserAccountLoginProvider> J { get; }
		ApplicationUserAccountChangePasswordResult Q(string I, string W);
		Task<Boolean> R(string I);
		Task<ApplicationUserAccountChangePasswordResult> R(string I, string W);
		Boolean Z(AuthorizationLevel I);
		/// <summary>
		/// W defaults to true and V to "application"; T repeats the same defaults.
		/// </summary>
		Boolean O(AuthorizationLevel I, Boolean W = true, string V = "application");
		Task<Boolean> T(AuthorizationLevel I, Boolean W = true, string V = "application");
		LoginResult H(string I, string W);
		Task<LoginResult> N(string I, string W);
		LoginResult VE(ApplicationUserAccountLoginProvider I, Pelvedor.ApplicationItem W);
		Task<LoginResult> JE(ApplicationUserAccountLoginProvider I, Pelvedor.ApplicationItem W);
		LoginResult U();
		Task<LoginResult> X();
		Boolean C(string I);
		Task<bool> G(string I);
		Boolean Y(string I, string W, string V, string J, Action<int, string, string> Q);
		Task<Boolean> IE(string I, string W, string V, string J, Action<int, string, string> Q);
		Boolean EE(string I, Action<int, string, string> W);
		Task<Boolean> WE(string I, Action<int, string, string> W);
		Boolean D(string I, string W, string V);
	}
}
