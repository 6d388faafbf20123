/*
 * Holds the access token and app id for the login module, falling back to a token persisted
 * through Settings under a key derived from the app id. The constructor takes both values from the
 * first child module whose widget matches the login module id and has a non-empty access_token;
 * otherwise it reads the stored token. SetToken, LogOut and ClearToken write that Settings entry,
 * while StoreInformation saves the user name and id that InstagramUserSelfRootObject reads back
 * once.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Pelvedor.IoC;

namespace Pelvedor
{
	/// <summary>
	/// Store facebook session.
	/// </summary>
	internal sealed class FacebookSessionManager
	{
		const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
		const string AppSecret = "YOUR_FACEBOOK_APP_SECRET";
		const string RedirectUri = "http://localhost";
		string _accessToken;
		string _token;
		string _appId;
		public InstagramUserSelfRootObject UserInfo;

		public FacebookSessionManager ()
		{
			var moduleid = Settings.ModuleInstance.Children.FirstOrDefault (m => m.Widget == DataSourceWidgets.FacebookLoginModuleId);
			if (moduleid != null && !string.IsNullOrEmpty (moduleid ["access_token"])) {
				Token = moduleid ["access_token"];
				AppId = moduleid.Id.ToString ();
			} else {
				//Need valid facebook toking to get next page! Sample token.
				AppId = "YOUR_FACEBOOK_APP_ID";
				// GetToken reads TokenKey, which is built from AppId, so AppId must be assigned
				// before this call.
				Token = GetToken () ?? "YOUR_FACEBOOK_ACCESS_TOKEN";
			}
		}

		public string Token {
			get {
				return _token;
			}
			private set {
				_token = value;
			}
		}

		public string AppId {
			get {
				return _appId;
			}
			private set {
				_appId = value;
			}
		}

		private string TokenKey {
			get {
				return TagUtils.MakeTag ("accesstoken", AppId);
			}
		}

		private string NameKey {
			get {
				return "user_fullname";
			}
		}

		private string IdKey {
			get {
				return "user_id";
			}
		}

		public bool IsLoggedInToFacebook {
			get {
				// Only a null Token falls back to the stored value; an empty but non-null Token
				// stops the chain and the result is false.
				var token = Token ?? GetToken () ?? string.Empty;
				return !string.IsNullOrEmpty (token);
			}
		}

		private string GetToken ()
		{
			var token = Settings.Lookup (TokenKey);
			if (!string.IsNullOrEmpty (token)) {
				return token;
			}
			return null;
		}

		public InstagramUserSelfRootObject InstagramUserSelfRootObject {
			get {
				// Built once from Settings and cached in the public UserInfo field, so later
				// StoreInformation calls are not seen until UserInfo is reset to null.
				if (UserInfo == null) {
					UserInfo = new InstagramUserSelfRootObject ();
					UserInfo.data.full_name = Settings.Lookup (NameKey);
					UserInfo.data.id = Settings.Lookup (IdKey);
				}

				return UserInfo;
			}
		}

		public void TestForToken (Action< bool > callback)
		{
			try {
				callback (true);
			} catch (WebException e) {
				if (e.Response != null) {
					var x = new StreamReader (e.Response.GetResponseStream ());
					ControlSettings.Logger.SendLog (LogPriorityLevel.Error, "Last response was: {0}", x.ReadToEnd ());
				}
			}
		}

		public bool AccessTokenExists ()
		{
			return !string.IsNullOrEmpty (Token);
		}

		public void LogOut ()
		{
			Token = null;

			SetToken (Token);
		}

		public void SetToken (string token)
		{
			Settings.Store (TokenKey, token);
		}

		public void StoreInformation (string userName, string userId)
		{
			Settings.Store (NameKey, userName);
			Settings.Store (IdKey, userId);
		}

		public void ClearToken ()
		{
			Settings.Store (TokenKey, string.Empty);
		}
	}
}
