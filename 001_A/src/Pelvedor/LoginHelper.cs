namespace Pelvedor
{
	using System;

	using Pelvedor.DataModel;

	internal static class LoginHelper
	{
		private const string RememberMeSetting = "login_remember_me";

		internal const string ArgStoreUsername = "username";
		internal const string ArgStoreUserId = "user_id";
		internal const string ArgStorePassword = "password";
		internal const string ArgStoreRememberMe = "remember_me";

		/// <summary>
		/// Credentials are returned only when remember-me is set: first from the session user,
		/// otherwise from the stored user. Otherwise both are empty strings.
		/// </summary>
		internal static void ReadSettings(out bool rememberMe, out string username, out string password)
		{
			rememberMe = SystemInfo.LoadSetting(RememberMeSetting, false);

			if (rememberMe)
			{
				if (Session.Current.User != null)
				{
					username = Session.Current.User.EmailAddress;
					password = Session.Current.User.Password;
					return;
				}
				else
				{
					// This assigns AMUser.Current as a side effect, even when the load returns
					// null.
					AMUser.Current = AMUser.Load();
					if (AMUser.Current != null)
					{
						username = AMUser.Current.EmailAddress;
						password = AMUser.Current.Password;
						return;
					}
				}
			}

			username = string.Empty;
			password = string.Empty;
		}

		internal static bool ValidateLogin(string username, string password)
		{
			return !string.IsNullOrWhiteSpace(username) && !string.IsNullOrWhiteSpace(password);
		}

		/// <summary>
		/// The session user must already exist; it is dereferenced before the null check below.
		/// </summary>
		internal static void StoreSettings(bool rememberMe, string username, string password, UserType userType)
		{
			SystemInfo.SaveSetting(RememberMeSetting, rememberMe);

			Session.Current.User.EmailAddress = username;
			Session.Current.User.Password = password;
			Session.Current.User.UserType = userType;

			// Store credentials if requested, or clear them if user is logging in with local credentials:
			if ((rememberMe && Session.Current.User != null) || (string.IsNullOrEmpty(username) && string.IsNullOrEmpty(password)))
				AMUser.Save(Session.Current.User);
		}

		/// <summary>
		/// Social logins need only user_id. Otherwise username, password and remember_me must all
		/// be present with the right types.
		/// </summary>
		internal static void Login(ProgressCallback callbase, ArgumentStore argumentStore, Action onLoginComplete, Action onError)
		{
			// Check if all required arguments are stored:
			if (argumentStore == null)
				throw new ArgumentNullException("argumentStore", "An instance of the argument store is expected.");
			if (onLoginComplete == null)
				throw new ArgumentNullException("onLoginComplete", "A handler that will handle the login complete event is required.");

			if (!argumentStore.Exists(ArgStoreUsername, typeof(string)) ||
				!argumentStore.Exists(ArgStorePassword, typeof(string)) ||
				!argumentStore.Exists(ArgStoreRememberMe, typeof(bool)))
			{
				if (!argumentStore.Exists(ArgStoreUserId))
					throw new ArgumentException("One or more of the expected arguments do not exist in the argument storage.");
			}

			try
			{
				// User logged in with a providers username (facebook, twitter, etc):
				if (argumentStore.Exists(ArgStoreUserId))
				{
					// Get credentials from argument store:
					var userId = argumentStore.Get<string>(ArgStoreUserId, string.Empty);
					var rememberMe = argumentStore.Get<bool>(ArgStoreRememberMe, false);

					// Login to cloud with new user:
					if (AppData.MitaDex.Login(userId, null))
					{
						// Store credentials if requested:
						StoreSettings(rememberMe, string.Empty, string.Empty, UserType.SocialLoginUser);

						// Finalize layout and navigate to first screen in screen stack:
						onLoginComplete.Invoke();
						return;
					}
				}
				else
				{
					// Get credentials from argument store:
					var username = argumentStore.Get<string>(ArgStoreUsername, string.Empty);
					var password = argumentStore.Get<string>(ArgStorePassword, string.Empty);
					var rememberMe = argumentStore.Get<bool>(ArgStoreRememberMe, false);

					// Check if the username is either a valid email address or drawing number:
					if (!username.Contains("@") && !RegularExpressions.DrawingNo.IsMatch(username))
					{
						// Handle failure and exit:
						HandleLoginFailed(null, onError);
						return;
					}
					// Login to cloud with new user:
					else if (AppData.MitaDex.Login(username, password, null))
					{
						StoreSettings(rememberMe, username, password, UserType.PelvedorUser);

						// Finalize layout and navigate to first screen in screen stack:
						onLoginComplete.Invoke();
						return;
					}
				}

				// Something went wrong, report back:
				HandleLoginFailed(null, onError);
			}
			catch (Exception ex)
			{
				// Null-check and invoke user error supplied callback:
				HandleLoginFailed(ex, onError);
			}
		}

		/// <summary>
		/// The exception is logged only when one is given. onError may be null.
		/// </summary>
		private static void HandleLoginFailed(Exception ex, Action onError)
		{
			if (ex != null)
				Log.Error("Failed to login user: '{0}'", ex);

			if (onError != null)
				onError.Invoke();
		}
	}
}
