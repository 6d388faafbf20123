/*
 * Runs one search for a fixed phrase. The constructor cleans and URL-encodes the term and builds a
 * signed GET request once, AY hands that request and a hash-based cache key to KIU.RX.RequestData,
 * and ApplyResponse deserializes the returned JSON into results, which is shared under syncRoot
 * and loaded lazily by TZI. AY raises isLoading, the completion handlers lower it, and ILI polls
 * it; MAU reports new results and AAU reports completion.
 */
using System.Collections.Generic;
using System.Linq;

namespace A
{
    #region XSU

    [SNU(AllMembers = true)]
    internal sealed class XSU : PSU<string>, SSU
    {
        #region Private Variables

        private Pelvedor.TwitterHashObject results;

        private object syncRoot;

        private bool isLoading;

        private ASU resultsLoaded;

        private WSU requestCompleted;

        private string searchPhrase;

        private int resultsPerPage;

        private Pelvedor.NetworkRequest request;

        #endregion

        #region Constructors

        public XSU(string searchTerm, int resultsPerPage = 40)
        {
            this.syncRoot = new object();

            // Every occurrence of one string is removed, then commas are trimmed from the ends
            // only. For example, ",abc," becomes "abc", while inner commas and surrounding spaces
            // stay.
            string phrase = searchTerm.Replace(WEB.U(140559), string.Empty).Trim(new char[] { ',' });

            // The replacement runs before UrlEncode, so its output is encoded too. UrlEncode turns
            // spaces into '+', so "a b" becomes "a+b".
            this.SearchPhrase = System.Web.HttpUtility.UrlEncode(phrase.Replace(WEB.U(133534), WEB.U(213375)));

            this.isLoading = false;

            this.ResultsPerPage = resultsPerPage;

            // This call must stay last, because BuildRequest reads SearchPhrase and
            // ResultsPerPage, and calling it earlier would format the URL with null and 0.
            this.BuildRequest();
        }

        #endregion

        #region Private Methods

        private void BuildRequest()
        {
            // Tokens are fetched per request build; the signed headers and credentials are copied
            // into the Pelvedor.NetworkRequest so the cache layer can replay the request.
            Pelvedor.OAuthTokens tokens = Pelvedor.TwitterDataUserManager.TwitterTokens();
            string url = string.Format(Pelvedor.TwitterDataUserManager.TWITTER_SEARCH + WEB.U(213258), this.SearchPhrase, this.ResultsPerPage);
            Pelvedor.TwitterWebRequestBuilder builder = new Pelvedor.TwitterWebRequestBuilder(new System.Uri(url), Pelvedor.HTTPVerb.GET, tokens, "");
            System.Net.HttpWebRequest webRequest = builder.PrepareRequest();
            // The cache key starts with the same SearchPhrase.GetHashCode() text that AY passes to
            // RequestData. The 'as' cast leaves the credential null when the prepared request
            // holds any other credential type.
            this.Request = new Pelvedor.NetworkRequest(url, this.SearchPhrase.GetHashCode().ToString() + WEB.U(213291), WEB.U(213302), webRequest.Credentials as System.Net.NetworkCredential, webRequest.Headers);
        }

        #endregion

        #region Public Properties

        public string SearchPhrase
        {
            get
            {
                return this.searchPhrase;
            }

            private set
            {
                this.searchPhrase = value;
            }
        }

        public int ResultsPerPage
        {
            get
            {
                return this.resultsPerPage;
            }

            private set
            {
                this.resultsPerPage = value;
            }
        }

        public Pelvedor.NetworkRequest Request
        {
            get
            {
                return this.request;
            }

            private set
            {
                this.request = value;
            }
        }

        public Pelvedor.TwitterHashObject TZI
        {
            get
            {
                // Monitor locks are re-entrant, so ApplyResponse taking syncRoot again inside AY
                // on this thread does not block.
                lock (this.syncRoot)
                {
                    if (this.results == null)
                    {
                        this.AY(false);
                    }
                }

                lock (this.syncRoot)
                {
                    return this.results;
                }
            }
        }
        #endregion

        #region Public Methods

        public event ASU MAU
        {
            add
            {
                ASU a;
                ASU b = this.resultsLoaded;

                // This is a lock-free subscribe: it builds a combined delegate from a snapshot and
                // stores it only if the field still holds that snapshot. If another thread changed
                // the field meanwhile, it retries with the value CompareExchange returned.
                do
                {
                    a = b;
                    ASU c = (ASU)System.Delegate.Combine(a, value);
                    b = System.Threading.Interlocked.CompareExchange(ref this.resultsLoaded, c, a);
                }
                while ((object)b != (object)a);
            }

            remove
            {
                ASU a;
                ASU b = this.resultsLoaded;

                do
                {
                    a = b;
                    ASU c = (ASU)System.Delegate.Remove(a, value);
                    b = System.Threading.Interlocked.CompareExchange(ref this.resultsLoaded, c, a);
                }
                while ((object)b != (object)a);
            }
        }

        public event WSU AAU
        {
            add
            {
                WSU a;
                WSU b = this.requestCompleted;

                do
                {
                    a = b;
                    WSU c = (WSU)System.Delegate.Combine(a, value);
                    b = System.Threading.Interlocked.CompareExchange(ref this.requestCompleted, c, a);
                }
                while ((object)b != (object)a);
            }

            remove
            {
                WSU a;
                WSU b = this.requestCompleted;

                do
                {
                    a = b;
                    WSU c = (WSU)System.Delegate.Remove(a, value);
                    b = System.Threading.Interlocked.CompareExchange(ref this.requestCompleted, c, a);
                }
                while ((object)b != (object)a);
            }
        }

        public List<FSU> MKI()
        {
            // This throws if TZI is null, and Cast throws InvalidCastException at ToList for any
            // element that is not an FSU.
            return this.TZI.Results.Cast<FSU>().ToList();
        }

        public void ILI()
        {
            this.AY(true);

            // The clock starts after AY returns, so the 600 ms sleep counts inside the 30 s limit.
            // The loop then polls every 50 ms and ends at whichever comes first: isLoading turning
            // false or about 30 s passing.
            System.DateTime a = System.DateTime.Now;

            System.Threading.Thread.Sleep(600);

            while (System.DateTime.Now < a.AddSeconds(30D) && this.isLoading)
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        #endregion

        #region PSU Framework

        public void AY(System.Boolean forceReload = false)
        {
            ZWI trace = ZWI.UU(WEB.U(213331), forceReload);
            this.isLoading = true;
            // forceReload passes through to RequestData, and the string it returns is applied on
            // this thread before AY returns.
            this.ApplyResponse(KIU.RX.RequestData(this.SearchPhrase.GetHashCode().ToString(), this.Request, this, forceReload, new Pelvedor.RequestDataErrorHandler(this.OnRequestCompleted)));
        }

        private void ApplyResponse(System.String response)
        {
            // A null or empty response leaves results and isLoading unchanged, and malformed JSON
            // makes DeserializeObject throw to the caller.
            if (string.IsNullOrEmpty(response) == false)
            {
                Pelvedor.TwitterHashObject parsed = Newtonsoft.Json.JsonConvert.DeserializeObject<Pelvedor.TwitterHashObject>(response);

                if (parsed != null)
                {
                    lock (this.syncRoot)
                    {
                        this.results = parsed;
                    }

                    if (this.resultsLoaded != null)
                    {
                        this.isLoading = false;
                        this.resultsLoaded(this);
                    }
                }
            }
        }

        public void AKI(System.String cacheKey)
        {
            ZWI trace = ZWI.UU(WEB.U(213346));
            // isLoading is cleared before the cache read, and the cached string then goes through
            // the same path as a network response.
            this.isLoading = false;
            this.ApplyResponse(KIU.RX.GetData(cacheKey, new ZHU(this.OnRequestCompleted)));
        }

        private void OnRequestCompleted(System.Object state, LHU error)
        {
            // Only this error-aware overload clears isLoading; the one-argument overload below
            // raises AAU with a null error and leaves the flag as it is.
            this.isLoading = false;

            if (this.requestCompleted != null)
            {
                this.requestCompleted(this, state, error);
            }
        }

        private void OnRequestCompleted(System.Object state)
        {
            if (this.requestCompleted != null)
            {
                this.requestCompleted(this, state, null);
            }
        }

        #endregion
    }

    #endregion
}
