/*
 * Declares user authentication: login by password, token or external provider, registration,
 * sign-up with verification, password reset and change, logout, and authorization checks by
 * AuthorizationLevel. Most operations come in blocking and Task-returning pairs. IsAuthorized and
 * ChangePassword exist only in blocking form, and the token LoginAsync only as async.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Android.Content;
using Pelvedor;
using Pelvedor.Services;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Java.Interop;
using A;
using Android.Graphics.Drawables;
using static Android.Views.View;
using Android.Graphics;

namespace A
{
	#region Interface
	internal interface IAuthenticationService
		{

			ReadOnlyCollection<ApplicationUserAccountLoginProvider> LoginProviders { get; }

			Pelvedor.Services.ApplicationUserAccountChangePasswordResult Login(string userName, string password);

			Task<bool> LoginAsync(string token);

			Task<Pelvedor.Services.ApplicationUserAccountChangePasswordResult> LoginAsync(string userName, string password);

			bool IsAuthorized(Pelvedor.Environment.AuthorizationLevel level);

			/// <summary>
			/// showLogin defaults to true and scope to "application". Optional values are compiled
			/// into each call site, so changing them here reaches a caller only after that caller
			/// is rebuilt.
			/// </summary>
			bool Authorize(Pelvedor.Environment.AuthorizationLevel level, bool showLogin = true, string scope = "application");

			Task<bool> AuthorizeAsync(Pelvedor.Environment.AuthorizationLevel level, bool showLogin = true, string scope = "application");

			Pelvedor.Environment.LoginResult Register(string userName, string password);

			Task<Pelvedor.Environment.LoginResult> RegisterAsync(string userName, string password);

			Pelvedor.Environment.LoginResult LoginWithProvider(ApplicationUserAccountLoginProvider provider, ApplicationItem view);

			Task<Pelvedor.Environment.LoginResult> LoginWithProviderAsync(ApplicationUserAccountLoginProvider provider, ApplicationItem view);

			Pelvedor.Environment.LoginResult Logout();

			Task<Pelvedor.Environment.LoginResult> LogoutAsync();

			bool ResetPassword(string email);

			Task<bool> ResetPasswordAsync(string email);

			/// <summary>
			/// Besides the bool result, SignUp and Verify take an onError callback that receives an
			/// int and two strings. A lambda passed here must accept all three, for example (code,
			/// a, b) =&gt; ...
			/// </summary>
			bool SignUp(string userName, string password, string email, string displayName, Action<int, string, string> onError);

			Task<bool> SignUpAsync(string userName, string password, string email, string displayName, Action<int, string, string> onError);

			bool Verify(string code, Action<int, string, string> onError);

			Task<bool> VerifyAsync(string code, Action<int, string, string> onError);

			bool ChangePassword(string userName, string oldPassword, string newPassword);
		} 
		#endregion
}
