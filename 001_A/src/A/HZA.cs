using System;
using Pelvedor.Services;

namespace A
{
	internal interface HZA
	{
		System.Collections.ObjectModel.ReadOnlyCollection<ApplicationUserAccountLoginProvider> H { get; }

		ApplicationUserAccountChangePasswordResult Y(string H, string Y);
		System.Threading.Tasks.Task<bool> V(string H);
		System.Threading.Tasks.Task<ApplicationUserAccountChangePasswordResult> V(string H, string Y);
		bool Q(Pelvedor.Environment.AuthorizationLevel H);
		/// <summary>
		/// Y defaults to true for both U and R, so leaving it out is the same as passing true.
		/// </summary>
		bool U(Pelvedor.Environment.AuthorizationLevel H, bool Y = true);
		System.Threading.Tasks.Task<bool> R(Pelvedor.Environment.AuthorizationLevel H, bool Y = true);
		Pelvedor.Environment.LoginResult I(string H, string Y);
		System.Threading.Tasks.Task<Pelvedor.Environment.LoginResult> N(string H, string Y);
		Pelvedor.Environment.LoginResult D(ApplicationUserAccountLoginProvider H, Pelvedor.ApplicationItem Y);
		System.Threading.Tasks.Task<Pelvedor.Environment.LoginResult> C(ApplicationUserAccountLoginProvider H, Pelvedor.ApplicationItem Y);
		Pelvedor.Environment.LoginResult O();
		System.Threading.Tasks.Task<Pelvedor.Environment.LoginResult> X();
		bool W(string H);
		System.Threading.Tasks.Task<bool> G(string H);
		bool T(string H, string Y, string V, string Q, string U, string R, Action<int, string, string> I);
		System.Threading.Tasks.Task<bool> Z(string H, string Y, string V, string Q, string U, string R, Action<int, string, string> I);
		bool J(string H, Action<int, string, string> Y);
		System.Threading.Tasks.Task<bool> SH(string H, Action<int, string, string> Y);
	}
}
