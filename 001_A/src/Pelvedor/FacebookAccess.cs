/*
 * Keeps the Facebook login state: the access token and the logged-in user's name and id are cached
 * in fields and persisted through SystemInfo settings. The constructor takes the app id and secret
 * from the application root item, or from the RuntimeInfo fallbacks, and the token setting key is
 * derived from that app id. A token arrives either from the login webview through
 * LoggedInWithToken or from an app-level client-credentials request in GetAccessTokenAsync, and
 * both paths save it before notifying the caller. Static helpers turn a WebException's
 * WWW-Authenticate header into user-facing messages.
 */
using System;
using System.Linq;
using System.Net;
using MitaDex;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    internal class FacebookAccess
    {
        #region Properties

        /// <summary>
        /// Setting names for the persisted user; the token setting uses KEY instead, which varies
        /// with AppId.
        /// </summary>
        private const string USERNAME = "FBUserName";
        private const string USERID = "FBId";
        /// <summary>
        /// In-memory copy of the token; null means it has not been read from settings yet, so
        /// AccessToken reloads it lazily.
        /// </summary>
        private string opgehaaldeToken;

        private void SaveUser(string userName, string userId)
        {
            Log.Trace("logged in as user {0} ({1})", userName, userId);
            SystemInfo.SaveSetting(USERNAME, userName);
            SystemInfo.SaveSetting(USERID, userId);
        }

        private void SaveAccessToken(string accesToken)
        {
            SystemInfo.SaveSetting(KEY, accesToken);
        }

        private string ReadAccessToken()
        {
            return SystemInfo.LoadSetting(KEY);
        }

        /// <summary>
        /// Blanks the three settings rather than removing them; an empty token makes HasAccessToken
        /// false.
        /// </summary>
        private void ClearSavedUserAndAccessToken()
        {
            SystemInfo.SaveSetting(KEY, string.Empty);
            SystemInfo.SaveSetting(USERNAME, string.Empty);
            SystemInfo.SaveSetting(USERID, string.Empty);
        }

        private FacebookModel.User logedInUser;

        /// <summary>
        /// When no user is cached, builds one from the saved settings, so this getter never returns
        /// null even when nothing has been saved.
        /// </summary>
        public FacebookModel.User LogedInUser
        {
            get
            {
                if (logedInUser == null)
                {
                    logedInUser = new FacebookModel.User();
                    logedInUser.name = SystemInfo.LoadSetting(USERNAME);
                    logedInUser.id = SystemInfo.LoadSetting(USERID);
                }
                return logedInUser;
            }
        }

        public const int LOGIN_RESULT_CODE = 234;

        /// <summary>
        /// Opens the login webview as a child of parentItem with AppId in its custom properties;
        /// the token is not obtained here but arrives later through the activity result tagged with
        /// LOGIN_RESULT_CODE.
        /// </summary>
        public void Login(global::Android.App.Activity context, ApplicationItem parentItem)
        {

            var item = parentItem.CreateChild(L.S["Login"], typeof(Pelvedor.Widgets.Facebook.FacebookLoginWebview), true);
            item.CustomProperties.Add("AppId", AppId);
             var intent = UIManager.CreateIntent (context, item);
            context.StartActivityForResult(intent, LOGIN_RESULT_CODE);
        }

        /// <summary>
        /// Stores and persists the token before asking for the "me" user; the user is cached even
        /// when null, but only a non-null user is written to settings.
        /// </summary>
        public void LoggedInWithToken(string token, Action afterGotUserInfo)
        {
            opgehaaldeToken = token;
            SaveAccessToken(token);
            // Makes afterGotUserInfo run at most once, even if GetUserInfo invokes its callback
            // more than once.
            var hadCallback = false;
            FacebookDataConnector.Instance.GetUserInfo("me", (user, error) =>
            {
                logedInUser = user;
                if (user != null)
                    SaveUser(user.name, user.id);

                if (!hadCallback)
                {
                    hadCallback = true;
                    afterGotUserInfo();
                }
            });
            return;

        }

        #endregion Properties

        #region Fields

        private string AppId;
        private string AppSecret;
        /// <summary>
        /// Setting name for the token, e.g. AppId 123 gives FBAccess123, so tokens for different
        /// app ids are stored apart; it is only meaningful once the constructor has set AppId.
        /// </summary>
        private string KEY { get { return "FBAccess" + AppId; } }
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Uses the first child of the visual root whose widget is Application. An exception, a
        /// missing item, or an empty id or secret switches to the fallback pair, so the id and the
        /// secret always come from the same source.
        /// </summary>
        public FacebookAccess()
        {
            ApplicationItem rootItem = null;
            var fallback = false;
            try
            {
                var item = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(itm => itm.Widget == Widget.Application);
                rootItem = item;
                if (item == null || string.IsNullOrEmpty(rootItem["FacebookAppId"]) || string.IsNullOrEmpty(rootItem["FacebookAppSecret"]))
                    fallback = true;
            }
            catch
            {
                fallback = true;
            }

            if (fallback || rootItem == null)
            {
                AppId = RuntimeInfo.Pelvedor.FallBackFacebookAppId;
                AppSecret = RuntimeInfo.Pelvedor.FallBackFacebookAppSecret;
            }
            else
            {
                AppId = rootItem["FacebookAppId"].Trim();
                AppSecret = rootItem["FacebookAppSecret"].Trim();
            }
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Reads the saved token once on first use and caches it, including an empty value.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (opgehaaldeToken == null)
                {
                    opgehaaldeToken = ReadAccessToken();
                }

                return opgehaaldeToken;
            }
        }

        #endregion Properties

        #region Public

        /// <summary>
        /// Clears the token in memory and in settings but keeps the saved user, unlike Logout.
        /// </summary>
        public void InvalidateAccesToken()
        {
            opgehaaldeToken = null;
            SaveAccessToken(string.Empty);
        }

        /// <summary>
        /// Succeeds only for a WebException that has a response with a non-empty WWW-Authenticate
        /// header, returning that header's text; any other input returns false with a null result.
        /// </summary>
        public static bool TryGetAuthenticateExceptionReason(object ex, out string result)
        {
            result = null;
            if (ex is WebException)
            {
                var resp = (ex as WebException).Response;
                if (resp == null) return false;
                var wwwAuthenticateHeader = resp.Headers["WWW-Authenticate"];
                if (!string.IsNullOrEmpty(wwwAuthenticateHeader))
                {
                    result = wwwAuthenticateHeader;

                    return true;
                }
            }

            return false;
        }

        public static bool IsProtectedAccountException(object ex)
        {
            string errorBody;
            if (TryGetAuthenticateExceptionReason(ex, out errorBody))
                return errorBody.ToLower().Contains("unsupported get request");
            return false;
        }

        /// <summary>
        /// Checks in order: a not_found header gives the invalid-account text, then an
        /// unsupported-get header gives the protected-account text; any other header is traced and
        /// gives a general account message, and no header at all gives the unreachable message.
        /// </summary>
        public static string GetErrorDescription(object ex)
        {
            string result = null;

            if (TryGetAuthenticateExceptionReason(ex, out result) && result.ToLower().Contains("not_found"))
                return L.S["Invalid facebook account."];
            if (IsProtectedAccountException(ex))
                return L.S["This facebook account is protected."];

            if (!string.IsNullOrEmpty(result))
            {
                Log.Trace(result);
                return L.S["The account could not be accessed."];
            }

            return L.S["Facebook could not be accessed."];
        }

        public bool IsInvalidAccessTokenException(object ex)
        {
            string errorBody;
            if (TryGetAuthenticateExceptionReason(ex, out errorBody))
            {
                errorBody = errorBody.ToLowerInvariant();
                // AppId is matched as given against the lowered header, while the two fixed
                // phrases are already lower case.
                return errorBody.Contains(AppId) || errorBody.Contains("invalid_token") || errorBody.Contains("access token");
            }

            return false;
        }
        public bool HasAccessToken { get { return !string.IsNullOrEmpty(AccessToken); } }

        /// <summary>
        /// Requests an app token with the client-credentials grant for the current Graph API
        /// version, through a data source whose cache key is the hash of the URL. Success saves the
        /// token and calls onDone(true, null); failure calls onDone(false, exception).
        /// </summary>
        public void GetAccessTokenAsync(Action<bool, object> onDone)
        {
            var url = string.Format("https://graph.facebook.com/{2}/oauth/access_token?client_id={0}&client_secret={1}&grant_type=client_credentials", AppId, AppSecret, FacebookHelper.GetCurrentApiVersion());
            var ds = new BaseDataSource<string, string, string>(new NetworkRequest(url, "auth.data", "Facebook/fql"),
                                                                FacebookDataConnector.Instance.cache, r => r.Url.GetHashCode().ToString());
            // Tries a JSON body with an access_token field first; if that throws, it reads a
            // form-encoded body and takes the value of the first pair, so
            // access_token=abc&expires=60 yields abc. An empty body, or neither format, gives
            // null.
            ds.ParseHandler += (data, err) =>
            {
                if (string.IsNullOrEmpty(data)) return null;
                try
                {
                    var result = JObject.Parse(data).SelectToken("access_token").DBString();
                    return result;
                }
                catch
                {
                    Log.Info("No Facebook access token JSON object found. Trying the old version..");
                }

                try
                {
                    if (data.Contains("&") && data.Contains("="))
                    {
                        var tokenPairs = data.Split('&')[0].Split('=');
                        return tokenPairs[1];
                    }
                }
                catch { Log.Info("Fallback to old Facebook accesstoken failed... Giving up :("); }

                return null;

            };

            ds.UpdateFailed += ex =>
            {
                onDone(false, ex);
            };

            ds.UpdateCompleted += () =>
            {
                opgehaaldeToken = (string)ds.DataObject;
                SaveAccessToken(opgehaaldeToken);
                onDone(true, null);
            };
            ds.Update();
        }

        #endregion Public

        #region Public Methods (2)

        /// <summary>
        /// Clears the token, the cached user and all three saved settings; the next LogedInUser
        /// read rebuilds the user from the cleared settings.
        /// </summary>
        public void Logout()
        {
            opgehaaldeToken = null;
            logedInUser = null;
            ClearSavedUserAndAccessToken();
        }

        /// <summary>
        /// Uses the in-memory token, else the saved one, and counts as logged in only when it is
        /// longer than 80 characters; null and short values give false.
        /// </summary>
        public bool IsLoggedin
        {
            get { return (opgehaaldeToken ?? ReadAccessToken() ?? string.Empty).Length > 80; }
        }

        #endregion Region
    }
}
