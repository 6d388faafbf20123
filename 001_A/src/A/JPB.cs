/*
 * Requests an authorization token from a web API and reports the outcome through the events T and
 * U. W builds a request URL from the source's R and a value stored under a settings entry, allows
 * at most one request per ten seconds using a static timestamp shared by all instances, and queues
 * the request on the static authorizationClient. OnTokenRequestCompleted parses the JSON response,
 * passes the token to the base class and raises T, or raises U when the request failed. The R
 * property reads and writes that stored value through application settings.
 */
using Pelvedor.DataModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.IO;
using System.Text;

namespace A
{
    class JPB : XPB
    {
        /// <summary>
        /// Client utilisé pour faire l'appel au WebAPI et récupérer l'AuthorizationToken nécessaire pour faire les requêtes JSON.
        /// </summary>
        static ELC<string, string> authorizationClient = new ELC<string, string>(string.Empty, DecodeResponse, null, Path.Combine(LLB.Current.BaseDir, KOZ.Z(251574))) { Timeout = new TimeSpan(0, 0, 60) };

        public string R
        {
            get
            {
                // Settings are looked up again on every get and set, so nothing is held in this
                // instance.
                var settings = FJB.ct_.R<EWB>(ESB.MitaDex.ZB.Id);
                return PHB.amu(settings.V(KOZ.Z(251359), null, ApplicationItem));
            }
            set
            {
                var settings = FJB.ct_.R<EWB>(ESB.MitaDex.ZB.Id);
                settings.CC(KOZ.Z(251359), value, ApplicationItem);
            }
        }

        public JPB(XPB C) : base(C)
        {
        }

        internal bool HasMissingRequiredParameters
        {
            get
            {
                // True when any parameter is required and has neither a value nor a default; an
                // empty parameter list gives false.
                return base.R.Any(IsMissingRequiredValue);
            }
        }

        internal event EventHandler T;

        internal event EventHandler U;

        private void OnTokenRequestCompleted(object sender, KLC<string> args)
        {
            // A failed request raises U and returns at once, before the response is read or the
            // handler is detached.
            if (args.Exception != null)
            {
                var handler = U;
                if (handler != null)
                    handler(this, EventArgs.Empty);
                return;
            }

            var response = authorizationClient[args.Request];
            if (!string.IsNullOrEmpty(response))
            {
                WSAuthorizationToken token = null;
                // A malformed response is logged and leaves token null, so neither T nor U is
                // raised; an empty response raises no event either.
                try
                {
                    token = JsonConvert.DeserializeObject<WSAuthorizationToken>(response);
                }
                catch (Exception ex)
                {
                    PJB v = PJB.W(KOZ.Z(251384), new object[]
                    {
                        ex.ToString()
                    });
                }
                if (token != null)
                {
                    base.R(token);
                    var handler = T;
                    if (handler != null)
                        handler(this, EventArgs.Empty);
                }
            }

            // Detaching here stops this handler from running again if the same request raises O
            // later.
            args.Request.O -= OnTokenRequestCompleted;
        }

        internal virtual void W(XPB source)
        {
            // A missing entry yields an empty key, which makes the request be skipped.
            var key = this[KOZ.Z(251359)] != null ? PHB.amu(this[KOZ.Z(251359)].Value) : string.Empty;

            var skipRequest = string.IsNullOrEmpty(key);
            if (ESB.OC != 0)
            {
                skipRequest = true;
            }

            // Example: if the last call ran at time t, a call at t+4s falls before t+10s, so it is
            // logged and skipped.
            var throttleLimit = lastRequestTime.AddSeconds(10d);
            if (!skipRequest)
            {
                if (throttleLimit > DateTime.Now)
                {
                    PJB v = PJB.CC(KOZ.Z(251487), new object[]
                    {});
                    skipRequest = true;
                }
            }
            // The timestamp is updated even for skipped calls, so repeated calls inside the window
            // keep pushing it forward.
            lastRequestTime = DateTime.Now;
            if (skipRequest)
            {
                // U is raised only for skips outside the ten-second window; any skip inside it
                // returns without an event.
                if (!(throttleLimit > DateTime.Now))
                {
                    var handler = U;
                    if (handler != null)
                        handler(this, EventArgs.Empty);
                }
                return;
            }
            var url = string.Concat(source.R, KOZ.Z(251536), key);
            // The hash code of the URL serves as the request's first argument and as the prefix of
            // its third.
            var request = new XLC(url.GetHashCode().ToString(), url, string.Concat(url.GetHashCode().ToString(), KOZ.Z(251565)), "");
            request.O += new EventHandler<KLC<string>>(OnTokenRequestCompleted);
            request.SaveEncrypted = true;
            request.EncryptionToken = base.R.ToString();
            authorizationClient.YC(request, true);
        }

        internal static string DecodeResponse(byte[] data, TLC<string> request, out byte[] rawData)
        {
            // The bytes are passed back unchanged, and the text is decoded with the platform's
            // default encoding.
            rawData = data;
            ILB.C(KOZ.Z(120871), new object[]
            {
                data
            });
            return Encoding.Default.GetString(data);
        }

        /// <summary>
        /// Example: a required parameter with a null Value and a null DefaultValue gives true; a
        /// value, a default, or an optional parameter gives false.
        /// </summary>
        private static bool IsMissingRequiredValue(WSInputParameter parameter)
        {
            if (parameter.IsRequired)
            {
                if (parameter.Value == null)
                {
                    return parameter.DefaultValue == null;
                }
            }
            return false;
        }

        /// <summary>
        /// MinValue lets the first call through the throttle.
        /// </summary>
        static DateTime lastRequestTime = DateTime.MinValue;
    }
}
