/*
 * Provides an Instagram media source. It is registered through UV attributes, and the static OJV
 * property looks it up again as an instance. Request URLs are built by formatting a path template
 * with a user or query ({0}) and the access token from VVV ({1}), then inserting the result into
 * ApiUrlFormat. YBV first calls QBV, which reads the user from settings and sets isNumericUser. It
 * then picks the request and cache that match, and sets up paging. Liking and caption changes use
 * direct synchronous web requests. User searches run as ADI requests whose results reach the
 * caller through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using Android.Content;
using Pelvedor;
using Newtonsoft.Json.Linq;

namespace A
{
    [UV("Foto2", 4)]
    [UV("FotoInstagramDataSource", 4, "Instagram")]
    [PB(AllMembers = true)]
    sealed class UDI : QMI<THI>, WLI
    {
        string userToFind;
        /// <summary>
        /// Set only as a side effect of QBV/GetUserName, so YBV reads it only after calling QBV.
        /// </summary>
        bool isNumericUser;

        public string InstagramUserToFind
        {
            get { return userToFind; }
            private set { userToFind = value; }
        }

        /// <summary>
        /// Cache used by searches, FindSelfUser, QDI and numeric-user media requests. JGI serves
        /// non-numeric-user media requests.
        /// </summary>
        public SMI<string, string> MH;
        public SMI<string, string> JGI;
       
        VVV authentication;

        QFI request;
        public QFI Request { get => request; set => request = value; }

        public UDI()
            : base()
        {
            authentication = new VVV();
            string search = string.Empty;
            // Each cache turns a response stream into a string by reading it to the end. Entries
            // carry a one-hour TimeSpan.
            MH = new SMI<string, string>(25, "MediaSearch", search, v1 => { using (var reader = new StreamReader(v1)) { return reader.ReadToEnd(); } }, TimeSpan.FromHours(1), 8, null);
            JGI = new SMI<string, string>(25, "MediaRoot", string.Empty, v1 => { using (var reader = new StreamReader(v1)) { return reader.ReadToEnd(); } }, TimeSpan.FromHours(1), 8, null);
        }

        #region Dynamic Properties
        public static UDI OJV
        {
            // Looks up the instance registered under the same name and number as the second UV
            // attribute. The `as` cast yields null if that entry is not a UDI.
            get { return YMI.I<THI>("FotoInstagramDataSource", 4) as UDI; }
        }

        public static VVV Authentication
        {
            get { return OJV.authentication; }
        }
        #endregion

        /// <summary>
        /// {0} receives one of the path templates below. Those templates take the user or query as
        /// {0} and the token as {1}. QJV has no {0}, so it ignores the user.
        /// </summary>
        public string ApiUrlFormat
        {
            get { return "https://api.instagram.com/v1{0}"; }
        }

        public string WJV
        {
            get { return "/users/{0}/media/recent/?access_token={1}"; }
        }

        public string AJV
        {
            get { return "/users/search?access_token={1}&q={0}"; }
        }

        public string PJV
        {
            get { return "/users/{0}/?access_token={1}"; }
        }

        public string QJV
        {
            get { return "/users/self/?access_token={1}"; }
        }

        string HideToken(string url)
        {
            var token = authentication.Token;
            // Masks the token before a URL is logged. With an empty token the URL is left as is.
            return string.IsNullOrEmpty(token) ? url : url.Replace(token, "***");
        }

        public bool YJV(string MediaId, bool Like)
        {
            // Returns false without sending anything when authentication.Y() fails.
            if (!authentication.Y())
            {
                return false;
            }
            string url = string.Format(ApiUrlFormat, string.Format(PJV, MediaId, authentication.Token));
            WebRequest webRequest = WebRequest.Create(url);
            webRequest.Headers.Set("Accept-Encoding", "gzip");
            // The HTTP method depends on Like.
            webRequest.Method = Like ? YTB.V(135245) : YTB.V(179474);

            try
            {
                var response = (HttpWebResponse)webRequest.GetResponse();
                // Succeeds only on a 200 response. Only WebException is caught, so any other
                // exception reaches the caller.
                return response.StatusCode == HttpStatusCode.OK;
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    var sr = new StreamReader(ex.Response.GetResponseStream());
                    // Logs the server's error body, when there is one, before logging the
                    // exception with the masked URL.
                    WB.D("ExceptionData", sr.ReadToEnd());
                }
                WB.X("WebException in Like", MediaId, HideToken(url), ex);
                return false;
            }
        }

        public THI SearchUsers(string Input, Action<InstagramUserSearchRootObject, string> ListLoaded)
        {
            // Empty input reports the localized "EnterTerm" text through the callback and returns
            // null, and no request is made.
            if (string.IsNullOrEmpty(Input))
            {
                ListLoaded(null, GB.T["EnterTerm"]);
                return null;
            }
            string url = string.Format(YTB.V(179658), Input, this.authentication.Token);
            // The hash of the full URL string serves as the key, and the MH cache backs the
            // request.
            var dataRequest = new ADI<InstagramUserSearchRootObject>(new QFI(url, url.GetHashCode().ToString(), YTB.V(179788), null, null), this.MH, this.authentication);
            dataRequest.EBI += v1 => { ListLoaded(null, YTB.V(569448)); };
            // Both handlers are attached before DF(false) starts the request, so its outcome
            // reaches ListLoaded either way. Failure passes only a message, and success passes
            // only the parsed object.
            dataRequest.DVI += new SHI(() => { ListLoaded((InstagramUserSearchRootObject)dataRequest.DataObject, null); });
            dataRequest.DF(false);
            return dataRequest;
        }

        public THI FindSelfUser(string Input, Action<InstagramUserSelfRootObject, string> ListLoaded)
        {
            if (string.IsNullOrEmpty(Input))
            {
                ListLoaded(null, GB.T[YTB.V(179817)]);
                return null;
            }
            string url = string.Format(YTB.V(179860), Input, this.authentication.Token);
            // Same flow as SearchUsers, with the result typed as a self-user object.
            var dataRequest = new ADI<InstagramUserSelfRootObject>(new QFI(url, url.GetHashCode().ToString(), YTB.V(179788), null, null), this.MH, this.authentication);
            dataRequest.EBI += v1 => { ListLoaded(null, YTB.V(569448)); };
            dataRequest.DVI += new SHI(() => { ListLoaded((InstagramUserSelfRootObject)dataRequest.DataObject, null); });
            dataRequest.DF(false);
            return dataRequest;
        }

        public string HJV(string MediaId, string Caption)
        {
            // Requires authentication.Q, a non-empty media id and a non-empty caption; if any is
            // missing it returns null.
            if (!authentication.Q)
            {
                return null;
            }
            if (string.IsNullOrEmpty(MediaId) || string.IsNullOrEmpty(Caption))
            {
                return null;
            }
            // The caption is URL-encoded because it travels in the query string.
            string url = string.Format(YTB.V(179973), MediaId, this.authentication.Token, HttpUtility.UrlEncode(Caption));
            WebRequest w = WebRequest.Create(url);
            w.Method = YTB.V(135245);
            w.ContentType = YTB.V(180119);
            w.Headers.Set(YTB.V(135742), YTB.V(180182));
            try
            {
                var response = (HttpWebResponse)w.GetResponse();
                var sr = new StreamReader(response.GetResponseStream());
                // Returns the raw response body. Any exception instead logs the masked URL, plus
                // the error body for a WebException, and returns null.
                return sr.ReadToEnd();
            }
            catch (Exception ex)
            {
                WB.X(YTB.V(180211), HideToken(url), ex);
                if (ex is WebException)
                {
                    WebException exWeb = ex as WebException;
                    if (exWeb.Response != null)
                    {
                        var sr = new StreamReader(exWeb.Response.GetResponseStream());
                        WB.D("ChangeCaptionExceptionData", sr.ReadToEnd());
                    }
                }
                return null;
            }
        }

        private QFI CreateSearchRequest(string user_id)
        {
            if (string.IsNullOrEmpty(user_id))
            {
                return null;
            }
            string url = string.Format(this.ApiUrlFormat, string.Format(AJV, user_id, this.authentication.Token));
            // The key comes from InstagramUserToFind plus a suffix, not from user_id or the URL.
            string hashString = InstagramUserToFind + "MediaRequest";
            return new QFI(url, hashString.GetHashCode().ToString(), "", null, null);
        }

        private QFI CreateSelfRequest(string user_id)
        {
            if (string.IsNullOrEmpty(user_id))
            {
                return null;
            }
            string url = string.Format(this.ApiUrlFormat, string.Format(QJV, user_id, this.authentication.Token));
            // Because QJV ignores {0}, the URL is the same for every user_id, and only this key
            // varies with it.
            string hashString = user_id + "MediaRequest";
            return new QFI(url, hashString.GetHashCode().ToString(), "", null, null);
        }

        #region Overrides

        protected override string QBV(CMI settings)
        {
            return GetUserName(settings, out isNumericUser);
        }

        string GetUserName(CMI settings, out bool IsNumeric)
        {
            string userName = string.Empty;
            IsNumeric = false;
            // Strips every "@" from the setting. "@12345" becomes "12345" with IsNumeric true, and
            // "@jane" stays non-numeric. An empty name leaves IsNumeric false.
            if (!string.IsNullOrEmpty(userName = settings["OMOAA"].Replace("@", string.Empty)))
            {
                IEnumerable<char> digits = userName.Where(v => char.IsDigit(v));
                int digitCount = digits.Count(), length = userName.Length;
                // char.IsDigit also accepts non-ASCII Unicode digits.
                IsNumeric = digitCount == length;
            }
            return userName;
        }

        protected override THI YBV(CMI settings)
        {
            InstagramUserToFind = QBV(settings);
            int ItemCount = 20;
            ADI<InstagramMediaRootObject> dataRequest;
            // Non-numeric names use the self request and the JGI cache. Numeric ones use the
            // search request and the MH cache.
            if (!isNumericUser)
            {
                dataRequest = new ADI<InstagramMediaRootObject>(CreateSelfRequest(InstagramUserToFind), JGI, authentication);
            }
            else
            {
                dataRequest = new ADI<InstagramMediaRootObject>(CreateSearchRequest(InstagramUserToFind), MH, authentication);
            }
            // A next page is fetched only when the current page has a non-empty next_url and more
            // than ItemCount / 2 items. With 20, a page needs at least 11 items.
            dataRequest.HasNextPage = (v1, v2) => v1 != null && v1.pagination != null && !string.IsNullOrEmpty(v1.pagination.next_url) && v1.data != null && v1.data.Count > (ItemCount / 2);
            dataRequest.GetNextPage = (v1, v2) => v2.Z(v1.pagination.next_url);
            dataRequest.ParseDataAsListHandler = (v1, v2) =>
            {
                // A null response parses to an empty list, not null.
                if (v2 != null)
                {
                    return v2.I();
                }
                return new List<InstagramMediaRootObject>();
            };
            return dataRequest;
        }

        /// <summary>
        /// Passes a cached MH value for a given input to the delegate supplied at construction. A
        /// null delegate is rejected with ArgumentNullException.
        /// </summary>
        internal sealed class QDI : LFI<string>
        {
            PDI handler;

            public QDI(PDI Handler)
            {
                if (Handler == null)
                {
                    throw new ArgumentNullException();
                }
                handler = Handler;
            }

            public void HSV(string input)
            {
                // Reads through the registered instance (OJV), not through any particular UDI.
                handler.Invoke(OJV.MH.R(input, null));
            }

            internal delegate void PDI(String input);
        }

        #endregion
    }
}
