/*
 * Keeps the Instagram access token and the logged-in user for one application, persisting both
 * through SystemInfo settings. The constructor takes the token from the application item's
 * InstagramAccessToken field, and otherwise falls back to the token stored under a key built from
 * the app id. The stored user name and id are read back lazily into LoggedInUser, while
 * SaveAccessToken, SaveUser and ClearSavedAccessToken write the settings again.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.IO;
namespace Pelvedor.Dataconnectors.Instagram
{
    class InstagramAccess
    {
        const String CLIENT_ID = "YOUR_INSTAGRAM_CLIENT_ID";
        const String CLIENT_SECRET = "YOUR_INSTAGRAM_CLIENT_SECRET";
        const String REDIRECT_URI = "http://localhost";

        private string opgehaaldeToken;
        public string Token
        {
            get;
            private set;
        }
        public string AppId
        {
            get;
            private set;
        }
        /// <summary>
        /// Including AppId keeps one saved token per application; a null AppId gives the key
        /// InstaAccess alone.
        /// </summary>
        private string KEY => "InstaAccess" + AppId;
        private string USER_INSTAGRAM => "InstagramUser";
        private string USER_ID_INSTAGRAM => "InstagramId";
        public bool IsLoggedin
        {
            get
            {
                // ReadAccessToken turns an empty setting into null, so the chain ends at
                // string.Empty and an unset token reads as logged out.
                return !string.IsNullOrEmpty(opgehaaldeToken ?? ReadAccessToken() ?? string.Empty);
            }
        }

        string ReadAccessToken()
        {
            var result = SystemInfo.LoadSetting(KEY);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            return null;
        }
        public InstagramUserSelfRootObject loggedInUser;
        public InstagramUserSelfRootObject LoggedInUser
        {
            get
            {
                // Built once from the saved name and id and then cached, so a later SaveUser does
                // not change a user that was already built.
                if (loggedInUser == null)
                {
                    loggedInUser = new InstagramUserSelfRootObject();
                    loggedInUser.data.full_name = SystemInfo.LoadSetting(USER_INSTAGRAM);
                    loggedInUser.data.id = SystemInfo.LoadSetting(USER_ID_INSTAGRAM);
                }
                return loggedInUser;
            }
        }
        public InstagramAccess()
        {
            var rootApp = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(itm => itm.Widget == Widget.Application);
            var ApplicationItem = rootApp;
            if (rootApp == null || string.IsNullOrEmpty(ApplicationItem["InstagramAccessToken"]))
            {
                // AppId is set before ReadAccessToken runs because the settings key is built from
                // it.
                AppId = rootApp?.Id.ToString();
                Token = ReadAccessToken() ?? "YOUR_INSTAGRAM_ACCESS_TOKEN";
                return;
            }
            Token = ApplicationItem["InstagramAccessToken"];
            AppId = ApplicationItem.Id.ToString();
        }
        /// <summary>
        /// Calls onDone(true) at once on the caller's thread; only a WebException escaping the
        /// callback is caught, and its response body is logged.
        /// </summary>
        public void GetAccessTokenAsync(Action<bool> onDone)
        {

            try
            {
                onDone(true);
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var reader = new StreamReader(e.Response.GetResponseStream());
                    Log.Trace("Error requesting accesstoken {0}", reader.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// Checks only the in-memory Token, while IsLoggedin consults the saved setting.
        /// </summary>
        public bool HasAccessToken()
        {
            return !string.IsNullOrEmpty(Token);
        }
        public void InvalidateAccessToken()
        {
            Token = null;
            SaveAccessToken(Token);
        }
        public void SaveAccessToken(string accessToken)
        {
            SystemInfo.SaveSetting(KEY, accessToken);
        }
        public void SaveUser(string username, string userid)
        {
            SystemInfo.SaveSetting(USER_INSTAGRAM, username);
            SystemInfo.SaveSetting(USER_ID_INSTAGRAM, userid);
        }
        /// <summary>
        /// Empties the saved setting but leaves the in-memory Token as it is.
        /// </summary>
        public void ClearSavedAccessToken()
        {
            SystemInfo.SaveSetting(KEY, string.Empty);
        }

    }
}
