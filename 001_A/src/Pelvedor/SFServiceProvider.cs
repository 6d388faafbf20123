/*
 * OAuth2 service provider for Salesforce. It makes sure the authorization parameter definition
 * contains the header and the three locally stored values. It exposes those values as properties
 * that write both the live parameter and the saved output parameter, and it rewrites
 * salesforce.com URLs onto the stored instance URL. A static helper persists received tokens as
 * settings.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using MitaDex;
using Pelvedor.DataModel;

namespace Pelvedor
{
    internal class SFServiceProvider : OAuth2ServiceProvider
    {
        #region oauth

        /// <summary>
        /// Reads the live authorization parameter when it exists, otherwise the saved output
        /// parameter, defaulting to empty. The setter updates both, so either source returns the
        /// new value. The two properties below follow the same pattern.
        /// </summary>
        internal string OAuthAccessToken
        {
            get
            {
                var param = this["accesstoken"];
                return param != null ? Global.DBString(param.GetValue()) : GetOutputParameter("accesstoken", string.Empty);
            }
            set
            {
                var param = this["accesstoken"];
                if (param != null)
                {
                    param.SetValue(value, false);
                }
                SaveOutputParameter("accesstoken", value);
            }
        }

        internal string OAuthRefreshToken
        {
            get
            {
                var param = this["refreshtoken"];
                return param != null ? Global.DBString(param.GetValue()) : GetOutputParameter("refreshtoken", string.Empty);
            }
            set
            {
                var param = this["refreshtoken"];
                if (param != null)
                {
                    param.SetValue(value, false);
                }
                SaveOutputParameter("refreshtoken", value);
            }
        }

        internal string EndpointUrl
        {
            get
            {
                var param = this["instanceurl"];
                return param != null ? Global.DBString(param.GetValue()) : GetOutputParameter("instanceurl", string.Empty);
            }
            set
            {
                var param = this["instanceurl"];
                if (param != null)
                {
                    param.SetValue(value, false);
                }
                SaveOutputParameter("instanceurl", value);
            }
        }

        #endregion

        /// <summary>
        /// Builds a new collection on each read, carrying the current access token as
        /// Authorization: OAuth &lt;token&gt;.
        /// </summary>
        internal WebHeaderCollection OAuthWebHeaderCollection
        {
            get
            {
                var headers = new WebHeaderCollection();
                headers.Add("Authorization", $"OAuth {OAuthAccessToken}");
                return headers;
            }
        }

        public SFServiceProvider(ServiceProvider serviceProvider) : base(serviceProvider)
        {
            // If any of the four parameters is unknown, the whole definition is replaced, so the
            // reload below sees all four.
            if(!IsKnownAuthorizationParameter("Authorization") || !IsKnownAuthorizationParameter("instanceurl") || !IsKnownAuthorizationParameter("accesstoken") || !IsKnownAuthorizationParameter("refreshtoken"))
            {
                ApplicationItem["DataProviderAuthorizationParameters"] = "<definition>" +
                    "     <param name=\"Authorization\" required=\"true\" value=\"OAuth {sp:AccessToken}\" style=\"Header\" />" +
                    "     <param name=\"instanceurl\" required=\"true\" style=\"Local\" />" +
                    "     <param name=\"accesstoken\" required=\"true\" style=\"Local\" />" +
                    "     <param name=\"refreshtoken\" required=\"false\" style=\"Local\" />" +
                    "</definition>";
                //Replace default authorization provider parameters with current SSO paramaters
                ReloadDataProviderAuthorizationParameters(); 
            }

        }

        internal string ResignUrl(string url)
        {
            var regExOrgPath = new Regex(@"https://([a-zA-Z0-9]+).salesforce.com", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            if (regExOrgPath.IsMatch(url))
            {
                return regExOrgPath.Replace(url, (match =>  EndpointUrl));
            }

            return url;
        }

        /// <summary>
        /// Example: AccessToken gives sf-oauth-accesstoken.
        /// </summary>
        private static string SettingsKey(string key)
        {
            return $"SF-OAuth-{key}".ToLower();
        }

        /// <summary>
        /// Saves each pair under its prefixed, lowercased key, so keys differing only in case share
        /// one setting. An access token is also stored as a ready OAuth &lt;token&gt; value under
        /// sf-oauth-authorization.
        /// </summary>
        public static void SaveAuthorizationParamters(Dictionary<string, string> parameters)
        {
            foreach (var kvp in parameters)
            {
                var keyOut = kvp.Key;

                if (string.Equals(keyOut, "AccesToken", StringComparison.OrdinalIgnoreCase)) //write it in correct syntax
                {
                    keyOut = "AccessToken";
                }

                SystemInfo.SaveSetting(SettingsKey(keyOut), kvp.Value);

                if (string.Equals(keyOut, "AccessToken", StringComparison.OrdinalIgnoreCase))
                {
                    SystemInfo.SaveSetting(SettingsKey("authorization"), $"OAuth {kvp.Value}");
                }
            }
        }
    }
}
