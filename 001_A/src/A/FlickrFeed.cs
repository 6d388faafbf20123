/*
 * Builds a list of JHD items from Flickr XML responses and reports success or failure through two
 * events. KX picks a request by search option: a user lookup, a search phrase, or the prebuilt
 * photoset Request. A user lookup first resolves a user ID in ParseUser and then requests that
 * user's photos. Every path that gets non-empty XML ends in ParseItems, which wraps each matching
 * element in a DHD, swaps the list in under syncRoot and raises the loaded event. The IRJ getter
 * triggers the first load lazily, and responses reach the parsers both from the return value of
 * SED.RC.Z and through StringCallback handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace A {
    [TU(AllMembers = true)]
    internal sealed class FlickrFeed : UHD<JHD>, OED {
        /// <summary>
        /// Every URL format property below starts with this base, and each one is completed by
        /// string.Format with the API key first.
        /// </summary>
        private static readonly string BaseUrl = KNU.D(130601);

        /// <summary>
        /// Stays null until a parse succeeds, and IRJ treats null as "not loaded yet"; the list is
        /// replaced as a whole under syncRoot and never changed in place.
        /// </summary>
        private List<JHD> items;

        private YFD loadedHandler;

        private NFD failedHandler;

        private string apiKey;

        private string folder;

        private int perPage;

        private int page;

        /// <summary>
        /// Chooses the branch in KX; any value other than User and SearchPhrase takes the Url
        /// branch.
        /// </summary>
        private Pelvedor.FlickrSearchOption searchOption;

        /// <summary>
        /// Set only by ParseUser from the first matching element; LoadUserPhotos sends nothing
        /// while this is null or empty.
        /// </summary>
        private string userId;

        /// <summary>
        /// Used by the Url branch of KX; the parameterless constructor leaves it null.
        /// </summary>
        private OXD request;

        private object syncRoot = new object();

        /// <summary>
        /// In LoadUserPhotos, true selects the user-specific URL and false selects the general
        /// paged URL.
        /// </summary>
        private bool useUserPhotos = true;

        public FlickrFeed() {
        }

        /// <summary>
        /// Paging starts at page 1 with 100 per page, and the private setters keep it there; the
        /// photoset URL gets apiKey as {0} and folder as {1}.
        /// </summary>
        public FlickrFeed(string apiKey, string folder, Pelvedor.FlickrSearchOption option = Pelvedor.FlickrSearchOption.Url) : this() {
            this.Folder = folder;
            this.APIKey = apiKey;
            this.PerPage = 100;
            this.Page = 1;
            this.SearchOption = option;
            this.Request = new OXD(string.Format(this.PhotosetUrlFormat, apiKey, folder), string.Concat(folder, KNU.D(29993)), "", null, null);
        }

        /// <summary>
        /// Lock-free subscribe: the loop retries until CompareExchange confirms that no other
        /// thread changed the delegate between the read and the write. For example, if A reads null
        /// and B then installs h1, A's exchange fails and A retries, combining its handler with h1.
        /// </summary>
        public event YFD PJD {
            add {
                YFD yFD = this.loadedHandler;
                YFD yFD2;
                do {
                    yFD2 = yFD;
                    YFD value2 = (YFD)Delegate.Combine(yFD2, value);
                    yFD = Interlocked.CompareExchange(ref this.loadedHandler, value2, yFD2);
                }
                while ((object)yFD != yFD2);
            }
            remove {
                YFD yFD = this.loadedHandler;
                YFD yFD2;
                do {
                    yFD2 = yFD;
                    YFD value2 = (YFD)Delegate.Remove(yFD2, value);
                    yFD = Interlocked.CompareExchange(ref this.loadedHandler, value2, yFD2);
                }
                while ((object)yFD != yFD2);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap retry loop, here for failure handlers.
        /// </summary>
        public event NFD VUD {
            add {
                NFD nFD = this.failedHandler;
                NFD nFD2;
                do {
                    nFD2 = nFD;
                    NFD value2 = (NFD)Delegate.Combine(nFD2, value);
                    nFD = Interlocked.CompareExchange(ref this.failedHandler, value2, nFD2);
                }
                while ((object)nFD != nFD2);
            }
            remove {
                NFD nFD = this.failedHandler;
                NFD nFD2;
                do {
                    nFD2 = nFD;
                    NFD value2 = (NFD)Delegate.Remove(nFD2, value);
                    nFD = Interlocked.CompareExchange(ref this.failedHandler, value2, nFD2);
                }
                while ((object)nFD != nFD2);
            }
        }

        public string APIKey {
            get {
                return this.apiKey;
            }
            private set {
                this.apiKey = value;
            }
        }

        public string Folder {
            get {
                return this.folder;
            }
            private set {
                this.folder = value;
            }
        }

        public int PerPage {
            get {
                return this.perPage;
            }
            private set {
                this.perPage = value;
            }
        }

        public int Page {
            get {
                return this.page;
            }
            private set {
                this.page = value;
            }
        }

        public Pelvedor.FlickrSearchOption SearchOption {
            get {
                return this.searchOption;
            }
            private set {
                this.searchOption = value;
            }
        }

        public string UserID {
            get {
                return this.userId;
            }
            private set {
                this.userId = value;
            }
        }

        public OXD Request {
            get {
                return this.request;
            }
            set {
                this.request = value;
            }
        }

        public bool UseUserPhotos {
            get {
                return this.useUserPhotos;
            }
            set {
                this.useUserPhotos = value;
            }
        }

        public string PhotosetUrlFormat {
            get {
                return FlickrFeed.BaseUrl + KNU.D(129506);
            }
        }

        public string UserPhotosUrlFormat {
            get {
                return FlickrFeed.BaseUrl + KNU.D(129892);
            }
        }

        public string FindUserUrlFormat {
            get {
                return FlickrFeed.BaseUrl + KNU.D(130066);
            }
        }

        public string PagedPhotosUrlFormat {
            get {
                return FlickrFeed.BaseUrl + KNU.D(130189);
            }
        }

        public string SearchUrlFormat {
            get {
                return FlickrFeed.BaseUrl + KNU.D(130347);
            }
        }

        /// <summary>
        /// The first lock loads the list when it is null. KX runs inside that lock, so handlers
        /// raised synchronously run while it is held; locks are reentrant, so a handler that reads
        /// IRJ on the same thread does not block. If nothing was parsed, the getter returns null
        /// and the next read tries again.
        /// </summary>
        public List<JHD> IRJ {
            get {
                lock (this.syncRoot) {
                    if (this.items == null) {
                        this.KX();
                    }
                }

                lock (this.syncRoot) {
                    return this.items;
                }
            }
        }

        /// <summary>
        /// A null or empty Folder raises the failure event with a null sender and makes no request.
        /// </summary>
        public void KX() {
            if (string.IsNullOrEmpty(this.Folder)) {
                if (this.failedHandler != null) {
                    this.failedHandler(null);
                }
            } else {
                switch (this.SearchOption) {
                    case Pelvedor.FlickrSearchOption.User: {
                            OXD request = new OXD(string.Format(this.FindUserUrlFormat, this.APIKey, this.Folder), this.Folder + KNU.D(130446), "", null, null);
                            this.ParseUser(SED.RC.Z(KNU.D(130459), request, new StringCallback(new StringCallback.Handler(this.OnUserLoaded)), false, new global::Pelvedor.RequestDataErrorHandler(this.OnError)));
                            break;
                        }
                    case Pelvedor.FlickrSearchOption.SearchPhrase: {
                            // The phrase is percent-escaped and then %20 becomes a plus, so "red
                            // car" is sent as "red+car".
                            OXD request = new OXD(string.Format(this.SearchUrlFormat, this.APIKey, Uri.EscapeDataString(this.Folder).Replace("%20", "+")), this.Folder + KNU.D(130474), "", null, null);
                            this.ParseItems(SED.RC.Z(string.Format(KNU.D(50009), this.APIKey, this.Folder), request, new StringCallback(new StringCallback.Handler(this.OnSearchLoaded)), false, new global::Pelvedor.RequestDataErrorHandler(this.OnError)));
                            break;
                        }
                    case Pelvedor.FlickrSearchOption.Url:
                    default: {
                            // This branch reuses the constructor's Request, with a key formatted
                            // from the API key and folder.
                            this.ParseItems(SED.RC.Z(string.Format(KNU.D(50009), this.APIKey, this.Folder), this.Request, new StringCallback(new StringCallback.Handler(this.OnUrlLoaded)), false, new global::Pelvedor.RequestDataErrorHandler(this.OnError)));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// With byUser true, the format receives key {0}, page {1}, per-page {2} and user ID {3};
        /// with false, the paged format gets only the first three.
        /// </summary>
        private void LoadUserPhotos(bool byUser) {
            if (!string.IsNullOrEmpty(this.UserID)) {
                IU trace = IU.H(KNU.D(130493), this.UserID);
                OXD request = null;
                if (byUser) {
                    request = new OXD(string.Format(this.UserPhotosUrlFormat, this.APIKey, this.Page, this.PerPage, this.UserID), this.Folder + KNU.D(130558), "", null, null);
                } else {
                    request = new OXD(string.Format(this.PagedPhotosUrlFormat, this.APIKey, this.Page, this.PerPage), this.Folder + KNU.D(130575), "", null, null);
                }

                this.ParseItems(SED.RC.Z(string.Format(KNU.D(50009), this.APIKey, this.Folder), request, new StringCallback(new StringCallback.Handler(this.OnUserPhotosLoaded)), false, new global::Pelvedor.RequestDataErrorHandler(this.OnError)));
            }
        }

        private void ParseUser(string xml) {
            if (!string.IsNullOrEmpty(xml)) {
                // Only the first matching child element is read, and its attribute value, or "" if
                // it is missing, becomes UserID.
                IEnumerable<XElement> enumerable = XED.V(xml).Elements(KNU.D(47691));
                if ((enumerable != null) && (enumerable.Count() > 0)) {
                    XElement xElement = enumerable.FirstOrDefault();
                    this.UserID = xElement.G(KNU.D(130592), "", true);
                }

                // This runs even when no element matched; UserID then keeps any earlier value, and
                // if that is empty nothing is requested.
                this.LoadUserPhotos(this.UseUserPhotos);
            }
        }

        private void ParseItems(string xml) {
            if (!string.IsNullOrEmpty(xml)) {
                // The list is built completely before the lock, so readers never see a partial
                // list; XML with no matching descendants gives an empty list, not null.
                List<JHD> source = new List<JHD>(XED.V(xml).Descendants(KNU.D(3214)).Select(element => (JHD)new DHD(element)));
                lock (this.syncRoot) {
                    this.items = source;
                }

                // The event is raised after the lock is released, so the new list is already
                // visible to handlers.
                if (this.loadedHandler != null) {
                    this.loadedHandler();
                }
            }
        }

        /// <summary>
        /// The error details are discarded; subscribers receive only the sender.
        /// </summary>
        private void OnError(object sender, EXD error) {
            if (this.failedHandler != null) {
                this.failedHandler(sender);
            }
        }

        /// <summary>
        /// LoadUserPhotos runs here after ParseUser regardless of whether the xml was empty.
        /// </summary>
        private void OnUserLoaded(string xml) {
            this.ParseUser(xml);
            this.LoadUserPhotos(this.UseUserPhotos);
        }

        private void OnSearchLoaded(string xml) {
            this.ParseItems(xml);
        }

        private void OnUrlLoaded(string xml) {
            this.ParseItems(xml);
        }

        private void OnUserPhotosLoaded(string xml) {
            this.ParseItems(xml);
        }

        /// <summary>
        /// Adapts a plain string handler to WXD&lt;string&gt;, and rejects a null handler at
        /// construction.
        /// </summary>
        internal sealed class StringCallback : WXD<string> {
            internal delegate void Handler(string input);

            private Handler handler;

            public StringCallback(Handler handler) {
                if (handler == null) {
                    throw new ArgumentNullException();
                }

                this.handler = handler;
            }

            /// <summary>
            /// Fetches the string for the key from SED.RC.Z with no request object, then passes it
            /// to the wrapped handler.
            /// </summary>
            public void WGJ(string key) {
                IU trace = IU.H(key);
                this.handler(SED.RC.Z(key, null));
            }
        }

        internal delegate void CompletedHandler();
    }
}
