/*
 * Declares the account service contract for login providers, credential checks, authorization
 * tests, login and logout, password reset, registration and activation. Login works either by user
 * name and password or by provider and page. Most operations come in a blocking form and a
 * Task-returning twin with the same parameters, so an implementation must keep both forms
 * consistent.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
namespace A {
	internal interface IAccountService {
		/// <summary>
		/// The collection is read-only, so callers cannot add or remove providers through this
		/// property.
		/// </summary>
		ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> LoginProviders{get;}
		GLY ValidateCredentials(string userName, string password);
		Task<bool> CheckUserAsync(string userName);
		Task<GLY> ValidateCredentialsAsync(string userName, string password);
		bool HasAuthorization(Pelvedor.Environment.AuthorizationLevel level);
		/// <summary>
		/// The prompt parameter defaults to true in both the blocking and async forms, so callers
		/// must pass false explicitly to change it.
		/// </summary>
		bool RequireAuthorization(Pelvedor.Environment.AuthorizationLevel level, bool prompt = true);
		Task<bool> RequireAuthorizationAsync(Pelvedor.Environment.AuthorizationLevel level, bool prompt = true);
		PS.u Login(string userName, string password);
		Task<PS.u> LoginAsync(string userName, string password);
		PS.u Login(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, HPY page);
		Task<PS.u> LoginAsync(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, HPY page);
		PS.u Logout();
		Task<PS.u> LogoutAsync();
		bool ResetPassword(string userName);
		Task<bool> ResetPasswordAsync(string userName);
		/// <summary>
		/// Registration and activation report through an Action taking an int and two strings,
		/// alongside the bool result.
		/// </summary>
		bool Register(string userName, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> callback);
		Task<bool> RegisterAsync(string userName, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> callback);
		bool Activate(string code, Action<int, string, string> callback);
		Task<bool> ActivateAsync(string code, Action<int, string, string> callback);
	}
}
