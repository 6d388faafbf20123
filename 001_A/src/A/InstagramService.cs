/*
 * Holds a token and an app id chosen at construction, persists the token and user fields as
 * SystemInfo settings, and runs actions while logging web error bodies. The constructor takes the
 * first child of the visual root whose Widget is Widget.Application. If that widget has a
 * non-empty value under its setting key, the token comes from the widget; otherwise it comes from
 * the setting stored under TokenKey, or a fixed fallback.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Pelvedor;
namespace A
{
	internal sealed class InstagramService
	{
		const string ClientId = "YOUR_INSTAGRAM_CLIENT_ID";
		const string ClientSecret = "YOUR_INSTAGRAM_CLIENT_SECRET";
		const string RedirectUri = "http://localhost";
		string mCachedToken;
		public InstagramUserSelfRootObject UserInfo;
		string mToken;
		string mAppId;

		public InstagramService ()
		{
				ApplicationItem widget = AJI.MitaDex.BI.VisualRoot.Children.FirstOrDefault(IsInstagramWidget);
				if (widget == null || string.IsNullOrEmpty(widget[WEB.U(566941)]))
				{
				// AppId is set before LoadToken because TokenKey appends AppId; with no widget the
				// key ends in null, which Concat treats as empty.
				AppId = widget != null ? widget.Id.ToString() : null;
				Token = LoadToken() ?? WEB.U(566982);
				}
				else
				{
				Token = widget[WEB.U(566941)];
				AppId = widget.Id.ToString();
				}
		}
		public string Token {
			get {
				return mToken;
			}
			private set {
				mToken = value;
			}
		}
		public string AppId {
			get {
				return mAppId;
			}
			private set {
				mAppId = value;
			}
		}
		string TokenKey {
			get {
				return string.Concat(WEB.U(566803), AppId);
			}
		}
		string FullNameKey {
			get {
				return WEB.U(566826);
			}
		}
		string UserIdKey {
			get {
				return WEB.U(566853);
			}
		}
		public bool IsLoggedIn {
			get {
				// mCachedToken is never assigned here, so this reads the stored setting rather
				// than Token; a token taken from the widget counts only once saved.
				string token = mCachedToken ?? LoadToken() ?? string.Empty;
				return ! string.IsNullOrEmpty(token);
			}
		}
		private string LoadToken ()
		{
			string token = SystemInfo.LoadSetting(TokenKey);
			if(! string.IsNullOrEmpty(token))
			{
				return token;
			}
			return null;
		}
		/// <summary>
		/// Built from saved settings on first access and then kept in UserInfo; later SaveUser
		/// calls do not refresh it.
		/// </summary>
		public InstagramUserSelfRootObject User {
			get {
				if (UserInfo == null)
				{
					UserInfo = new InstagramUserSelfRootObject();
					UserInfo.data.full_name = SystemInfo.LoadSetting(FullNameKey);
					UserInfo.data.id = SystemInfo.LoadSetting(UserIdKey);
				}
				return UserInfo;
			}
		}
		/// <summary>
		/// Only WebException is caught; its response body is logged when a response exists, and
		/// other exception types propagate to the caller.
		/// </summary>
		public void Execute (Action<bool> action)
		{
			try
			{
				action(true);
			}
			catch (WebException ex)
			{
				if (ex.Response != null)
				{
					StreamReader reader = new StreamReader(ex.Response.GetResponseStream());
					ZWI.UU(WEB.U(566876), new object[]{ reader.ReadToEnd() });
				}
			}
		}
		public bool HasToken ()
		{
			return ! string.IsNullOrEmpty(Token);
		}
		/// <summary>
		/// Clears the in-memory token and saves null under TokenKey, whereas ClearToken saves an
		/// empty string and leaves Token unchanged.
		/// </summary>
		public void Logout ()
		{
			Token = null;
			SaveToken(Token);
		}
		public void SaveToken (string token)
		{
			SystemInfo.SaveSetting(TokenKey, token);
		}
		public void SaveUser (string fullName, string userId)
		{
			SystemInfo.SaveSetting(FullNameKey, fullName);
			SystemInfo.SaveSetting(UserIdKey, userId);
		}
		public void ClearToken ()
		{
			SystemInfo.SaveSetting(TokenKey, string.Empty);
		}
		static bool IsInstagramWidget (ApplicationItem config)
		{
			return config.Widget == Widget.Application;
		}
	}
}
