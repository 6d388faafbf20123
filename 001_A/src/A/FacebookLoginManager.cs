/*
 * Holds Facebook app credentials and the access token for one app. The constructor takes the app
 * id and secret from the first matching child of the visual root, or else from the runtime
 * fallback values. The app id is part of the token's storage key, so tokens for different app ids
 * are stored apart. Login launches a login screen, SetAccessToken stores a token and fetches the
 * user, and RequestAppAccessToken fetches and stores an app token over the network. The static
 * helpers read one response header from a WebException to pick an error message.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Newtonsoft.Json.Linq;

namespace A
{
	sealed class FacebookLoginManager
	{
		/// <summary>
		/// The result of the activity launched by Login arrives in OnActivityResult with this
		/// request code.
		/// </summary>
		public const int RequestCode = 234;
		const string UserNameKey = "FBUserName";
		const string UserIdKey = "FBId";
		string appId, appSecret, accessToken;
		
		FacebookModel.User user;

		public FacebookLoginManager()
		{
			XGT applicationItem = null;
			bool fallback = false;
			try
			{
				applicationItem = MRT.MitaDex.UT.VisualRoot.Children.FirstOrDefault(IsFacebookItem);

				// The fallback is used when no matching item exists, when either of the two
				// properties is empty, or when the lookup throws.
				if (applicationItem == null || string.IsNullOrEmpty(applicationItem[BWU.J(135708)]) || string.IsNullOrEmpty(applicationItem[BWU.J(135735)]))
					fallback = true;
			}
			catch
			{
				fallback = true;
			}

			if (fallback || applicationItem == null)
			{
				appId = Pelvedor.RuntimeInfo.SD.FallBackFacebookAppId;
				appSecret = Pelvedor.RuntimeInfo.SD.FallBackFacebookAppSecret;
			}
			else
			{
				// Values are trimmed so stray whitespace in the item does not end up in the id or
				// secret.
				appId = applicationItem[BWU.J(135708)].Trim();
				appSecret = applicationItem[BWU.J(135735)].Trim();
			}
		}

		void SaveUser(string name, string id)
		{
			PET.JJ(BWU.J(134629), name, id);

			VET.NJ(BWU.J(134684), name);
			VET.NJ(BWU.J(134705), id);
		}

		void SaveToken(string token)
		{
			VET.NJ(TokenKey, token);
		}

		string LoadToken()
		{
			return VET.NJ(TokenKey);
		}

		void ClearStoredData()
		{
			VET.NJ(TokenKey, string.Empty);
			
			VET.NJ(BWU.J(134684), string.Empty);
			VET.NJ(BWU.J(134705), string.Empty);
		}

		public FacebookModel.User User
		{
			get
			{
				// The user is built lazily from stored values on first access. Logout resets the
				// field, so the next read loads from storage again.
				if (user == null)
				{
					user = new FacebookModel.User();

					user.name = VET.NJ(BWU.J(134684));
					user.id = VET.NJ(BWU.J(134705));
				}

				return user;
			}
		}

		public void Login(Activity activity, XGT item)
		{
			// The app id is attached to the new child item before the intent is built, so the
			// launched screen receives it.
			XGT loginItem = item.CreateChild(IZT.U[BWU.J(91632)], typeof(OXJ), true);

			loginItem.CustomProperties.Add(BWU.J(134714), appId);

			Intent intent = Pelvedor.UIManager.CreateIntent(activity, loginItem);

			activity.StartActivityForResult(intent, RequestCode);
		}

		public void SetAccessToken(string token, Action completed)
		{
			accessToken = token;
			SaveToken(token);

			bool completedCalled = false; // call back only once
			YVT.YKT.YKT(BWU.J(134725), delegate(FacebookModel.User result, string response)
			{
				// The user is replaced by the result even when it is null, but the stored name and
				// id are updated only for a non-null result.
				user = result;
				if (result != null)
					SaveUser(result.name, result.id);

				if (!completedCalled)
				{
					completedCalled = true;
					completed();
				}
			});
		}

		string TokenKey
		{
			get
			{
				// Appending appId gives each app id its own stored token.
				return BWU.J(134730) + appId;
			}
		}


		public string AccessToken
		{
			get
			{
				// The stored token is read only while the field is null. ClearAccessToken and
				// Logout set it back to null, so the next read goes to storage.
				if (accessToken == null)
					accessToken = LoadToken();

				return accessToken;
			}
		}

		public void ClearAccessToken()
		{
			accessToken = null;
			SaveToken(string.Empty);
		}

		public static bool TryGetErrorHeader(object error, out string header)
		{
			header = null;

			if (error is System.Net.WebException)
			{
				var response = (error as System.Net.WebException).Response;
				if (response == null)
					return false;

				var value = response.Headers[BWU.J(134747)];
				if (!string.IsNullOrEmpty(value))
				{
					header = value;
					return true;
				}
			}
			return false;
		}

		public static bool MatchesKnownError(object error)
		{
			string header;

			if (TryGetErrorHeader(error, out header))
				return header.ToLower().Contains(BWU.J(134780));

			return false;
		}

		public static string GetErrorMessage(object error)
		{
			string header = null;

			if (TryGetErrorHeader(error, out header))
			{
				// Checks run in order: the first header match, then MatchesKnownError, then any
				// other header, which is passed to PET.JJ before a generic message is returned.
				// With no header at all, the last message is used.
				if (header.ToLower().Contains(BWU.J(134827)))
					return IZT.U[BWU.J(134846)];
			}

			if (MatchesKnownError(error))
				return IZT.U[BWU.J(134897)];

			if (!string.IsNullOrEmpty(header))
			{
				PET.JJ(header);
				return IZT.U[BWU.J(134968)];
			}

			return IZT.U[BWU.J(135037)];
		}

		public bool IsAppError(object error)
		{
			string header = null;
			if (TryGetErrorHeader(error, out header))
			{
				header = header.ToLowerInvariant();
				// The header is lower-cased once and then matched against the app id and two fixed
				// strings. With no header the result is false.
				if (header.Contains(appId) || header.Contains(BWU.J(135100)) || header.Contains(BWU.J(135127)))
					return true;
			}
			return false;
		}

		public bool IsLoggedIn
		{
			get { return !string.IsNullOrEmpty(AccessToken); }
		}

		public void RequestAppAccessToken(Action<bool, object> completed)
		{
			string url = string.Format(BWU.J(135152), appId, appSecret, Pelvedor.FacebookHelper.GetCurrentApiVersion());

			var source = new Pelvedor.NetworkRequest(url, BWU.J(135376), BWU.J(135395), null, null);
			// GetCacheKey hashes the URL, so a repeated request for the same URL gets the same
			// key.
			var request = new CBT<string, string, string>(source, YVT.YKT.JS, GetCacheKey);
			request.ParseHandler += ParseAccessToken;

			// On failure, completed receives false and the error. On success, the parsed token
			// replaces the current one and is stored before completed(true, null) runs.
			request.WSJ += delegate (object error)
			{
				completed(false, error);
			};
			request.PSJ += delegate ()
			{
				this.accessToken = (string)request.DataObject;
				SaveToken(accessToken);

				completed(true, null);
			};
			request.EM(true);
		}

		public void Logout()
		{
			accessToken = null;
			user = null;

			ClearStoredData();
		}

		public bool IsUserAccessToken
		{
			get
			{
				// Any token longer than 80 characters counts. A missing token is treated as empty
				// and gives false.
				var token = accessToken ?? LoadToken() ?? string.Empty;
				return token.Length > 80;
			}
		}

		static bool IsFacebookItem(XGT item)
		{
			return item.Widget == NZT.U;
		}

		static string GetCacheKey(Pelvedor.NetworkRequest request)
		{
			return request.Url.GetHashCode().ToString();
		}

		static string ParseAccessToken(string response, LRT state)
		{
			if (string.IsNullOrEmpty(response))
				return null;

			JObject json;

			// try parsing as json
			try
			{
				json = JObject.Parse(response);

				// A JSON body yields the value at the selected token path. A parse failure calls
				// PET.TJ and moves on to the query-string form.
				return ((JToken)json).SelectToken(BWU.J(135420)).anb();
			}
			catch
			{
				PET.TJ(BWU.J(135445));
			}

			// try parsing as querystring
			try
			{
				if (response.Contains(BWU.J(135583)) && response.Contains(BWU.J(135586)))
				{
					// Only the first &-separated pair is read, and the text after its '=' is
					// returned; for "x=abc&y=1" the result is "abc". A pair without '=' throws
					// inside the try, which calls PET.TJ and returns null.
					var pairs = response.Split('&');
					var firstPair = pairs[0];
					var parts = firstPair.Split('=');
					var token = parts[1];

					return token;
				}
			}
			catch
			{
				PET.TJ(BWU.J(135589));
			}

			return null;
		}
	}
}
