/*
 * Declares VCT around ApplicationUserAccountLoginProvider, password change, AuthorizationLevel
 * checks and LoginResult calls. Most members come in pairs, a direct one and a Task-returning one
 * with the same parameters, such as J and R, OH and QH, and N and Z.
 */
using Android.Content;
using Android.Runtime;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace A
{
	internal interface VCT
	{
		ReadOnlyCollection<ApplicationUserAccountLoginProvider> Q {
			get;
		}
		Pelvedor.Services.ApplicationUserAccountChangePasswordResult X(string H, string T);
		Task<bool> G(string H);
		Task<Pelvedor.Services.ApplicationUserAccountChangePasswordResult> G(string H, string T);
		bool Y(Pelvedor.Environment.AuthorizationLevel H);
		/// <summary>
		/// C and V share the defaults T = true and O = "application", so a call with only the level
		/// supplies both.
		/// </summary>
		bool C(Pelvedor.Environment.AuthorizationLevel H, bool T = true, string O = "application");
		Task<bool> V(Pelvedor.Environment.AuthorizationLevel H, bool T = true, string O = "application");
		Pelvedor.Environment.LoginResult J(string H, string T);
		Task<Pelvedor.Environment.LoginResult> R(string H, string T);
		Pelvedor.Environment.LoginResult OH(ApplicationUserAccountLoginProvider H, Pelvedor.ApplicationItem T);
		Task<Pelvedor.Environment.LoginResult> QH(ApplicationUserAccountLoginProvider H, Pelvedor.ApplicationItem T);
		Pelvedor.Environment.LoginResult N();
		Task<Pelvedor.Environment.LoginResult> Z();
		bool I(string H);
		Task<bool> W(string H);
		/// <summary>
		/// D and BH take six strings and an Action&lt;int, string, string&gt;. HH and TH take one
		/// string and the same callback type.
		/// </summary>
		bool D(string H, string T, string O, string Q, string X, string G, Action<int, string, string> U);
		Task<bool> BH(string H, string T, string O, string Q, string X, string G, Action<int, string, string> U);
		bool HH(string H, Action<int, string, string> T);
		Task<bool> TH(string H, Action<int, string, string> T);
		bool U(string H, string T, string O, string Q);
	}
}
