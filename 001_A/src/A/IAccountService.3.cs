/*
 * Declares account operations: token exchange, session checks and activation, login, provider
 * authentication, synchronization, username checks, registration and password reset. Most
 * operations come as a blocking call plus a WithProgress variant that returns the same result
 * wrapped in a Task.
 */
using System;
using System.Threading.Tasks;
using Android.Util;
using Android.Widget;
using Pelvedor.Services;

using Pelvedor;

namespace A
{
	internal interface IAccountService
	{
		System.Collections.ObjectModel.ReadOnlyCollection<ApplicationUserAccountLoginProvider> LoginProvider { get; }
		
		JNS GetAccessToken (string provider, string token);
		
		/// <summary>
		/// Unlike the other progress variants, this has no blocking twin and yields only a bool,
		/// not the JNS the two-argument form returns.
		/// </summary>
		Task<bool> GetAccessTokenWithProgress (string provider);
		
		Task<JNS> GetAccessTokenWithProgress (string provider, string token);

		bool IsUserJWTSessionActive (ET.AuthorizationLevel level);
		
		/// <summary>
		/// Default arguments bind from the type the call goes through, so a call via this interface
		/// gets silent = true whatever the implementation declares.
		/// </summary>
		bool TryActivateUserSession(ET.AuthorizationLevel userType, bool silent = true);
		
		Task<bool> TryActivateUserSessionWithProgress(ET.AuthorizationLevel userType, bool silent = true);
		
		ET.u Login(string username, string password);

		Task<ET.u> LoginWithProgress(string username, string password);

		ET.u Authenticate(ApplicationUserAccountLoginProvider loginProvider, KZS ammAuthType);

		Task<ET.u> AuthenticateWithProgress(ApplicationUserAccountLoginProvider loginProvider, KZS ammAuthType);

		ET.u Synchronize ();

		Task<ET.u> SynchronizeWithProgress ();
		
		bool IsUsernameTaken (string username);

		Task<bool> IsUsernameTakenWithProgress (string username);

		/// <summary>
		/// The confirmations follow displayName with email before password, reversing the order of
		/// the originals; finalAction takes an int and two strings.
		/// </summary>
		bool Register (string username, string password, string email, string displayName, string emailConfirmation, string passwordConfirmation, System.Action<int, string, string> finalAction);

		Task<bool> RegisterWithProgress (string username, string password, string email, string displayName, string emailConfirmation, string passwordConfirmation, System.Action<int, string, string> finalAction);
		
		bool ResetPassword (string emailAddress, System.Action<int, string, string> finalAction);
		
		Task<bool> ResetPasswordWithProgress (string emailAddress, System.Action<int, string, string> finalAction);
	}
}
