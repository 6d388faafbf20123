/*
 * Builds photo collections for page nodes. Two factories choose a provider for each node. One
 * wraps a CMS image list as URL photos. The other returns FDN or BDN; FlickrFotoProvider fetches
 * Flickr XML through WDN.G.G and turns each photo element into a FlickrFoto. Both factories climb
 * past client-only nodes to find the node that owns the data. FlickrFotoProvider keeps its photo
 * list behind a lock, replaces it when a response is parsed and then raises WZ; failures raise RZ.
 * A lookup by user runs in two steps: a user lookup sets UserID, then a photo request is made for
 * that user.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    
    /// <summary>
    /// Makes a CmsFotoProvider whose list is loaded through IQN.G from the owning node that
    /// FindOwnerNode returns.
    /// </summary>
    [QGF(AllMembers = true)]
    [XEF("Foto", 3, "Pelvedor CMS")]
    internal sealed class CmsFotoProviderFactory : ONF<CmsFotoProvider>
    {
        public CmsFotoProviderFactory()
        {
        }
        
        /// <summary>
        /// Formats the node's own Id, whereas FotoProviderFactory.YI formats the owner node's Id.
        /// </summary>
        protected override string YI(RBF node)
        {
            return string.Format(XVA.G(495024), node.Id);
        }
        
        protected override CmsFotoProvider BI(RBF node)
        {
            // FindOwnerNode returns null at a root node, and that null is passed on to IQN.G
            // unchanged.
            return new CmsFotoProvider(IQN.G(this.FindOwnerNode(node), true, null));
        }
        
        /// <summary>
        /// Climbs through client-only ancestors to the first node that is not client-only, and
        /// returns null once it reaches a node with no parent. Example: a client-only node under a
        /// normal node that has a parent yields that normal node, while any root node, client-only
        /// or not, yields null.
        /// </summary>
        private RBF FindOwnerNode(RBF node)
        {
            if ((node.IsClientOnly && (node.Parent != null)))
            {
                return this.FindOwnerNode(node.Parent);
            }
            if ((node.Parent == null))
            {
                return null;
            }
            return node;
        }
    }
    
    /// <summary>
    /// Serves the data-source widgets named in its attributes, and BI chooses between FDN and BDN
    /// for each node.
    /// </summary>
    [XEF("FotoFacebookAlbumDataSource", 0, "Facebook")]
    [XEF("FotoPicasaDataSource", 0)]
    [XEF("FotoInstagramDataSource", 0)]
    [QGF(AllMembers = true)]
    [XEF("FotoUploadDataSource", 0)]
    [XEF("foto2")]
    [XEF("FotoFlickrDataSource", 0)]
    internal sealed class FotoProviderFactory : ONF<BTN>
    {
        public FotoProviderFactory()
        {
        }
        
        protected override string YI(RBF node)
        {
            // The owner node supplies the Id, so client-only nodes under the same owner format to
            // the same string.
            return string.Format(XVA.G(495024), this.FindOwnerNode(node).Id);
        }
        
        protected override BTN BI(RBF node)
        {
            // A node that is not a data source and has exactly one data source is swapped for that
            // data source. With zero or several data sources the node is kept.
            if ((!node.IsDataSource && (node.DataSources != null)))
            {
                if ((node.DataSources.Count() == 1))
                {
                    node = node.DataSources.First();
                }
            }
            // dataSourceNode comes from the node that may have been swapped, and listNode from
            // NVF.I of it; both skip client-only ancestors.
            RBF dataSourceNode = this.FindOwnerNode(node);
            RBF listNode = this.FindOwnerNode(NVF.I(node));
            // A case-insensitive match on the widget name, using the current culture, selects FDN;
            // every other widget gets a BDN.
            if (node.Widget.Equals(XVA.G(201447), StringComparison.CurrentCultureIgnoreCase))
            {
                return new FDN().JP(node);
            }
            // The owner is passed as the data source only when it is itself a data source;
            // otherwise null is passed.
            return new BDN(IQN.G(listNode, true, null), (dataSourceNode.IsDataSource ? dataSourceNode : null));
        }
        
        /// <summary>
        /// Same climb as CmsFotoProviderFactory.FindOwnerNode.
        /// </summary>
        private RBF FindOwnerNode(RBF node)
        {
            if ((node.IsClientOnly && (node.Parent != null)))
            {
                return this.FindOwnerNode(node.Parent);
            }
            if ((node.Parent == null))
            {
                return null;
            }
            return node;
        }
    }
    
    /// <summary>
    /// Holds a photo list that is built once from a CMS list. Nothing here fetches again, so HO
    /// only raises WZ.
    /// </summary>
    [QGF(AllMembers = true)]
    internal sealed class CmsFotoProvider : KDN<CDN>
    {
        private List<CDN> items;
        
        /// <summary>
        /// Guards items; OP returns the list itself, not a copy.
        /// </summary>
        private object syncRoot = new object();
        
        public CmsFotoProvider()
        {
        }
        
        /// <summary>
        /// A null list leaves items empty rather than null.
        /// </summary>
        public CmsFotoProvider(NGN list)
        {
            this.items = new List<CDN>();
            if ((list != null))
            {
                lock (syncRoot)
                {
                    // All serves only to run AddImage on each element; AddImage always returns
                    // true, so every element is added.
                    list.All(this.AddImage);
                }
            }
        }
        
        public List<CDN> OP
        {
            get
            {
                lock (syncRoot)
                {
                    return this.items;
                }
            }
        }
        
        public event VQN WZ;
        
        public event SQN RZ;
        
        public void HO()
        {
            if ((this.WZ != null))
            {
                WZ();
            }
        }
        
        private void OnFailed(object error)
        {
            if ((this.RZ != null))
            {
                RZ(error);
            }
        }
        
        private bool AddImage(Pelvedor.CMSListContent image)
        {
            // Image and thumbnail share one URL from YTN.G on ImageId; the caption comes from
            // OJN.N on the name.
            this.items.Add(new UrlFoto(YTN.G(image.ImageId, -1, null, false), YTN.G(image.ImageId, -1, null, false), OJN.N(image.Name)));
            return true;
        }
    }
    
    /// <summary>
    /// Fetches Flickr photo XML in one of three ways chosen by SearchOption and stores the parsed
    /// photos. Every request URL is BaseUrl plus a format string.
    /// </summary>
    [QGF(AllMembers = true)]
    internal sealed class FlickrFotoProvider : KDN<CDN>, PUN
    {
        internal delegate void LoadedCallback();
        
        private object syncRoot = new object();
        
        private List<CDN> photos;
        
        /// <summary>
        /// Read in RequestUserPhotos: true, the default, asks for the user's own photos, and false
        /// uses the paged URL that takes no user id.
        /// </summary>
        private bool filterByUser = true;
        
        private static readonly string BaseUrl = XVA.G(496136);
        
        private string apiKey;
        
        private string folder;
        
        private int perPage;
        
        private int page;
        
        private Pelvedor.FlickrSearchOption searchOption;
        
        private string userId;
        
        private YCF request;
        
        public FlickrFotoProvider()
        {
        }
        
        /// <summary>
        /// Defaults to 100 photos per page, starting at page 1. Request is built here for the Url
        /// option and can be replaced through its public setter before HO runs.
        /// </summary>
        public FlickrFotoProvider(string apiKey, string folder, Pelvedor.FlickrSearchOption searchOption = Pelvedor.FlickrSearchOption.Url) : 
                this()
        {
            this.Folder = folder;
            this.APIKey = apiKey;
            this.PerPage = 100;
            this.Page = 1;
            this.SearchOption = searchOption;
            this.Request = new YCF(string.Format(FolderUrlFormat, apiKey, folder), (folder + XVA.G(103410)), "", null, null);
        }
        
        public event VQN WZ;
        
        public event SQN RZ;
        
        public string APIKey
        {
            get
            {
                return this.apiKey;
            }
            private set
            {
                this.apiKey = value;
            }
        }
        
        public string Folder
        {
            get
            {
                return this.folder;
            }
            private set
            {
                this.folder = value;
            }
        }
        
        public int PerPage
        {
            get
            {
                return this.perPage;
            }
            private set
            {
                this.perPage = value;
            }
        }
        
        public int Page
        {
            get
            {
                return this.page;
            }
            private set
            {
                this.page = value;
            }
        }
        
        public Pelvedor.FlickrSearchOption SearchOption
        {
            get
            {
                return this.searchOption;
            }
            private set
            {
                this.searchOption = value;
            }
        }
        
        public string UserID
        {
            get
            {
                return this.userId;
            }
            private set
            {
                this.userId = value;
            }
        }
        
        public YCF Request
        {
            get
            {
                return this.request;
            }
            set
            {
                this.request = value;
            }
        }
        
        public bool FilterByUser
        {
            get
            {
                return this.filterByUser;
            }
            set
            {
                this.filterByUser = value;
            }
        }
        
        /// <summary>
        /// The placeholder values supplied where these formats are filled: folder {APIKey, Folder},
        /// user photos {APIKey, Page, PerPage, UserID}, user lookup {APIKey, Folder}, paged
        /// {APIKey, Page, PerPage}, search {APIKey, escaped Folder}.
        /// </summary>
        public string FolderUrlFormat
        {
            get
            {
                return (BaseUrl + XVA.G(495041));
            }
        }
        
        public string UserPhotosUrlFormat
        {
            get
            {
                return (BaseUrl + XVA.G(495427));
            }
        }
        
        public string UserLookupUrlFormat
        {
            get
            {
                return (BaseUrl + XVA.G(495601));
            }
        }
        
        public string PagedPhotosUrlFormat
        {
            get
            {
                return (BaseUrl + XVA.G(495724));
            }
        }
        
        public string SearchUrlFormat
        {
            get
            {
                return (BaseUrl + XVA.G(495882));
            }
        }
        
        /// <summary>
        /// Runs HO on a read while photos is null, then returns photos under a second lock. photos
        /// is set only when ParsePhotos receives non-empty XML, so this read can still return null;
        /// subscribers learn of a fill through WZ.
        /// </summary>
        public List<CDN> OP
        {
            get
            {
                lock (syncRoot)
                {
                    if ((this.photos == null))
                    {
                        this.HO();
                    }
                }
                lock (syncRoot)
                {
                    return this.photos;
                }
            }
        }
        
        /// <summary>
        /// An empty Folder raises RZ with null and fetches nothing. Otherwise User starts a user
        /// lookup, SearchPhrase searches by Folder, and every other option uses the prebuilt
        /// Request. The string returned by WDN.G.G is parsed at once, and the handler's callback
        /// parses the response it delivers.
        /// </summary>
        public void HO()
        {
            if (string.IsNullOrEmpty(this.Folder))
            {
                if ((this.RZ != null))
                {
                    RZ(null);
                }
                return;
            }
            switch (this.SearchOption)
            {
                case Pelvedor.FlickrSearchOption.User:
                    YCF userRequest = new YCF(string.Format(UserLookupUrlFormat, APIKey, Folder), (Folder + XVA.G(495981)), "", null, null);
                    this.ParseUserLookup(WDN.G.G(XVA.G(495994), userRequest, new ResponseHandler(new ResponseHandler.ResponseCallback(this.OnUserLookupLoaded)), false, OnError));
                    return;
                case Pelvedor.FlickrSearchOption.SearchPhrase:
                    // Folder is percent-escaped and encoded spaces become plus signs, e.g. "red
                    // fox" becomes "red+fox".
                    YCF searchRequest = new YCF(string.Format(SearchUrlFormat, APIKey, Uri.EscapeDataString(this.Folder).Replace("%20", "+")), (Folder + XVA.G(496009)), "", null, null);
                    this.ParsePhotos(WDN.G.G(string.Format(XVA.G(139361), APIKey, Folder), searchRequest, new ResponseHandler(new ResponseHandler.ResponseCallback(this.OnSearchLoaded)), false, OnError));
                    return;
                default:
                    this.ParsePhotos(WDN.G.G(string.Format(XVA.G(139361), APIKey, Folder), Request, new ResponseHandler(new ResponseHandler.ResponseCallback(this.OnUrlLoaded)), false, OnError));
                    return;
            }
        }
        
        /// <summary>
        /// Does nothing while UserID is empty. With true it asks for this user's photos using Page
        /// and PerPage; with false it uses the paged URL, which ignores UserID.
        /// </summary>
        private void RequestUserPhotos(bool userInfo)
        {
            if (!string.IsNullOrEmpty(UserID))
            {
                LLN log = LLN.O(XVA.G(496028), this.UserID);
                YCF photosRequest = null;
                if (userInfo)
                {
                    string url = string.Format(this.UserPhotosUrlFormat, APIKey, Page, PerPage, UserID);
                    photosRequest = new YCF(url, (Folder + XVA.G(496093)), "", null, null);
                }
                else
                {
                    photosRequest = new YCF(string.Format(PagedPhotosUrlFormat, APIKey, Page, PerPage), (Folder + XVA.G(496110)), "", null, null);
                }
                this.ParsePhotos(WDN.G.G(string.Format(XVA.G(139361), APIKey, Folder), photosRequest, new ResponseHandler(new ResponseHandler.ResponseCallback(this.OnUserPhotosLoaded)), false, OnError));
            }
        }
        
        private void ParseUserLookup(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            // Empty or null XML returns before any request is made. Otherwise UserID is read
            // through OJN.N from the first matching child element; with no match it keeps its
            // earlier value.
            System.Xml.Linq.XElement response = CXN.G(xml);
            IEnumerable<System.Xml.Linq.XElement> users = response.Elements(XVA.G(137054));
            if ((users != null))
            {
                if ((users.Count() > 0))
                {
                    UserID = OJN.N(users.FirstOrDefault(), XVA.G(496127), "", true);
                }
            }
            // Photos are requested even when no user matched, and RequestUserPhotos skips the
            // request while UserID is still empty.
            this.RequestUserPhotos(this.FilterByUser);
        }
        
        /// <summary>
        /// Empty or null XML leaves photos unchanged and raises nothing.
        /// </summary>
        private void ParsePhotos(string xml)
        {
            if (!(string.IsNullOrEmpty(xml)))
            {
                System.Xml.Linq.XElement response = CXN.G(xml);
                IEnumerable<System.Xml.Linq.XElement> list = response.Descendants(XVA.G(149192));
                // The list is built outside the lock and swapped in whole, so readers of OP see
                // either the old list or the new one, never a partial list.
                List<CDN> parsed = list.Select(FlickrFotoProvider.CreatePhoto).ToList();
                lock (syncRoot)
                {
                    photos = parsed;
                }
                // WZ is raised after the lock is released, so handlers can read OP without waiting
                // on this thread.
                if ((WZ != null))
                {
                    WZ();
                }
            }
        }
        
        /// <summary>
        /// The exception is dropped; RZ receives only data.
        /// </summary>
        private void OnError(object data, CCF exception)
        {
            if ((this.RZ != null))
            {
                RZ(data);
            }
        }
        
        private void OnUserLookupLoaded(string data)
        {
            this.ParseUserLookup(data);
            this.RequestUserPhotos(this.FilterByUser);
        }
        
        private void OnSearchLoaded(string data)
        {
            this.ParsePhotos(data);
        }
        
        private void OnUrlLoaded(string data)
        {
            this.ParsePhotos(data);
        }
        
        private void OnUserPhotosLoaded(string data)
        {
            this.ParsePhotos(data);
        }
        
        private static CDN CreatePhoto(System.Xml.Linq.XElement photo)
        {
            return new FlickrFoto(photo);
        }
        
        /// <summary>
        /// Adapts PXF&lt;string&gt; to a single string callback. A null handler throws
        /// ArgumentNullException here, and JZ passes the result through WDN.G.G before calling
        /// back.
        /// </summary>
        internal sealed class ResponseHandler : PXF<string>
        {
            private ResponseHandler.ResponseCallback callback;
            
            public ResponseHandler(ResponseHandler.ResponseCallback handler)
            {
                if ((handler == null))
                {
                    throw new System.ArgumentNullException();
                }
                this.callback = handler;
            }
            
            public void JZ(string result)
            {
                LLN log = LLN.O(result);
                this.callback(WDN.G.G(result, null));
            }
            
            internal delegate void ResponseCallback(string input);
        }
    }
    
    /// <summary>
    /// A photo built from the attributes of one photo XML element. Its URLs are composed from Farm,
    /// Server, ID and Secret on every read rather than stored.
    /// </summary>
    [QGF(AllMembers = true)]
    internal sealed class FlickrFoto : CDN
    {
        private string caption;
        
        private string internalGuid;
        
        private string farm;
        
        private string server;
        
        private string id;
        
        private string originalSecret;
        
        private string secret;
        
        public FlickrFoto()
        {
        }
        
        public FlickrFoto(System.Xml.Linq.XElement photo)
        {
            // The guid is set before the try, so every instance has one even if reading the
            // element throws. Caption is set to empty first, so a failure before its own read
            // leaves it empty rather than null.
            this.InternalGuid = Guid.NewGuid().ToString();
            try
            {
                this.Caption = string.Empty;
                this.ID = OJN.N(photo, XVA.G(108037), "", true);
                this.Server = OJN.N(photo, XVA.G(496504), "", true);
                this.Farm = OJN.N(photo, XVA.G(496517), "", true);
                this.OriginalSecret = OJN.N(photo, XVA.G(496526), "", true);
                this.Secret = OJN.N(photo, XVA.G(496555), "", true);
                this.Caption = OJN.N(photo, XVA.G(84902), "", true);
            }
            catch
            {
            }
        }
        
        public string ImageUrl
        {
            get
            {
                // ImageUrl and ThumbUrl differ only in their format strings; both take Farm,
                // Server, ID and Secret in that order.
                string result = string.Format(XVA.G(496209), Farm, Server, ID, Secret);
                return result;
            }
            set
            {
                // Assigning either URL only writes a log entry; the value is discarded.
                LLN log = LLN.N(XVA.G(496306));
            }
        }
        
        public string ThumbUrl
        {
            get
            {
                try
                {
                    string result = string.Format(XVA.G(496403), Farm, Server, ID, Secret);
                    return result;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                LLN log = LLN.N(XVA.G(496306));
            }
        }
        
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }
        
        public string InternalGuid
        {
            get
            {
                return this.internalGuid;
            }
            set
            {
                this.internalGuid = value;
            }
        }
        
        public string Farm
        {
            get
            {
                return this.farm;
            }
            set
            {
                this.farm = value;
            }
        }
        
        public string Server
        {
            get
            {
                return this.server;
            }
            set
            {
                this.server = value;
            }
        }
        
        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        
        public string OriginalSecret
        {
            get
            {
                return this.originalSecret;
            }
            set
            {
                this.originalSecret = value;
            }
        }
        
        public string Secret
        {
            get
            {
                return this.secret;
            }
            set
            {
                this.secret = value;
            }
        }
    }
    
    /// <summary>
    /// A photo defined directly by its URLs. Every constructor chains to the parameterless one,
    /// which gives the photo a fresh guid.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("InternalGuid: {InternalGuid}")]
    [QGF(AllMembers = true)]
    internal sealed class UrlFoto : CDN
    {
        private string imageUrl;
        
        private string thumbUrl;
        
        private string caption;
        
        private string internalGuid;
        
        public UrlFoto()
        {
            this.InternalGuid = Guid.NewGuid().ToString();
        }
        
        public UrlFoto(string url, string urlThumb = "", string title = "") : 
                this()
        {
            this.ImageUrl = url;
            // urlThumb defaults to empty, so a photo made from one URL has no thumbnail unless one
            // is passed.
            this.ThumbUrl = urlThumb;
            this.Caption = OJN.N(title);
        }
        
        public UrlFoto(Pelvedor.CMSListContent image) : 
                this()
        {
            // A null or empty Url falls back to YTN.G on ImageId; for example, with Url null and
            // ImageId 5 the URL is YTN.G(5, -1, null, false). The same URL serves as image and
            // thumbnail.
            string url = (string.IsNullOrEmpty(image.Url) ? YTN.G(image.ImageId, -1, null, false) : image.Url);
            this.ImageUrl = url;
            this.ThumbUrl = url;
            // A null Name becomes an empty string before OJN.N is applied.
            this.Caption = OJN.N((image.Name ?? string.Empty));
        }
        
        public string ImageUrl
        {
            get
            {
                return this.imageUrl;
            }
            set
            {
                this.imageUrl = value;
            }
        }
        
        public string ThumbUrl
        {
            get
            {
                return this.thumbUrl;
            }
            set
            {
                this.thumbUrl = value;
            }
        }
        
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }
        
        public string InternalGuid
        {
            get
            {
                return this.internalGuid;
            }
            set
            {
                this.internalGuid = value;
            }
        }
    }
}
