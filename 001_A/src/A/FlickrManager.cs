/*
 * Loads a list of gallery items from a Flickr-style web service and exposes it through ATN, which
 * fetches on first read. QP picks one of three request paths by SearchOption: a direct folder
 * request, a text search, or a user lookup whose result sets UserID and leads to a second photos
 * request in LoadPhotos. Each path hands its request, a cache key, a ResultHandler wrapping one of
 * the On*Loaded methods and OnError to ResponseCache.W, and parses the string W returns right
 * away. ParsePhotos swaps the items list under syncRoot and raises VNL, and failures raise QKL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using System.Web.Services.Protocols;
using System.IO;
using System.Web;

namespace A
{
	using Pelvedor;
	
	[Pelvedor.Preserve(AllMembers = true)]
    internal sealed class FlickrManager : EGL<A.IGalleryItem>, Pelvedor.INetworkRequest
    {
		/// <summary>
		/// Null until a non-empty response has been parsed, and ATN treats null as not loaded and
		/// calls QP. The list is replaced whole, never edited, and is read and written under
		/// syncRoot.
		/// </summary>
		private List<A.IGalleryItem> items;
		
        public event A.ItemsLoadedHandler VNL;
		
		public event Pelvedor.DataSourceUpdateFailedEventHandler QKL;

		private string apiKey;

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
		

		private string folder;
		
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
		
		
		private int perPage;
		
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
        private int page;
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
        private Pelvedor.FlickrSearchOption searchOption;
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
		
		private string userId;
		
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
		
		private NetworkRequest request;
		
        public NetworkRequest Request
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
		

		/// <summary>
		/// Picks between the user-specific request and the general photos request in LoadPhotos
		/// after a user lookup. It defaults to true.
		/// </summary>
		private bool useUserPhotos = true;
		
		public bool UseUserPhotos
		{
			get
			{
				return useUserPhotos;
			}
			set
			{
				useUserPhotos = value;
			}
		}
		
		/// <summary>
		/// Shared prefix for every URL format below, and each property appends its own suffix on
		/// every read.
		/// </summary>
		private static readonly string BaseUrl = OJK.N (129763);
		
		public string FolderUrlFormat
		{
			get
			{
				return BaseUrl + OJK.N (128668);
			}
		}
		
		public string UserPhotosUrlFormat
		{
			get
			{
				return BaseUrl + OJK.N (129054);
			}
		}
		
        public string UserLookupUrlFormat
        {
            get
            {
                return BaseUrl + OJK.N (129228);
            }
        }
		
        public string PhotosUrlFormat
        {
            get
            {
                return BaseUrl + OJK.N (129351);
            }
        }
		
		public string SearchUrlFormat
		{
			get
			{
				return BaseUrl + OJK.N (129509);
			}
		}
		/// <summary>
		/// Guards reads and replacements of items between ATN and ParsePhotos.
		/// </summary>
		private object syncRoot = new object();
        public List<A.IGalleryItem> ATN
        {
            get
            {
				// Loading runs inside this lock, so a second reader waits until QP has returned.
				// If QP's immediate result is empty or Folder is empty, items stays null and ATN
				// returns null, so the next read calls QP again.
				lock (syncRoot)
				{
					if (items == null)
					{
						QP();
					}
				}
				lock (syncRoot)
				{
					return items;
				}
            }
        }
		
		/// <summary>
		/// Leaves Folder null, so QP reports failure through QKL(null) instead of loading.
		/// </summary>
		public FlickrManager()
		{
		}
		
		/// <summary>
		/// Defaults are 100 items per page, page 1 and the Url option. Request is used only by the
		/// Url path of QP, because the User and SearchPhrase paths build their own requests.
		/// </summary>
		public FlickrManager(string apiKey, string folder, Pelvedor.FlickrSearchOption option = Pelvedor.FlickrSearchOption.Url) : this()
        {
			Folder = folder;
            APIKey = apiKey;
            PerPage = 100;
            Page = 1;
           
			SearchOption = option;
			
            Request = new NetworkRequest(string.Format(FolderUrlFormat, apiKey, folder), folder + OJK.N(30010), OJK.N (129718));
        }
		
        public void QP()
        {
			// With no folder, user name or phrase there is nothing to request. Listeners get QKL
			// with a null sender, and items keeps its value.
			if (string.IsNullOrEmpty(Folder))
			{
				if (QKL != null)
				{
					QKL(null);
				}
				return;
			}
			switch(SearchOption)
			{
				case Pelvedor.FlickrSearchOption.User:
					// On the user path the lookup response goes to ParseUser, which only then
					// starts the photos request, so the two requests run in order.
					var userRequest = new NetworkRequest(string.Format(UserLookupUrlFormat, APIKey, Folder), Folder + OJK.N (129608), OJK.N (129718));
					ParseUser(FlickrProvider.ResponseCache.W (OJK.N (129621), userRequest, new FlickrManager.ResultHandler(OnUserLoaded), false, OnError));
					break;
				case Pelvedor.FlickrSearchOption.SearchPhrase:
					// Uri.EscapeDataString turns spaces into %20, which are then rewritten as +.
					// For "red fox" the query becomes "red+fox", while a literal "+" is escaped as
					// %2B and stays distinct.
					var searchRequest = new NetworkRequest(string.Format(SearchUrlFormat, APIKey, Uri.EscapeDataString(Folder).Replace("%20", "+")), Folder + OJK.N (129636), OJK.N (129718));
					ParsePhotos(FlickrProvider.ResponseCache.W (string.Format(OJK.N (49857), APIKey, Folder), searchRequest, new FlickrManager.ResultHandler(OnSearchLoaded), false, OnError));
					break;
				case Pelvedor.FlickrSearchOption.Url:
				default:
					ParsePhotos(FlickrProvider.ResponseCache.W (string.Format(OJK.N (49857), APIKey, Folder), Request, new FlickrManager.ResultHandler(OnUrlLoaded), false, OnError));
					break;
			}
        }
		
		/// <summary>
		/// Requests anything only after a user lookup has left a non-empty UserID, and otherwise
		/// items is unchanged. forUser picks the request that carries UserID, and both formats take
		/// APIKey, Page and PerPage in that order.
		/// </summary>
		private void LoadPhotos(bool forUser)
		{
			if (!string.IsNullOrEmpty(UserID))
			{
				YK entry = YK.H (OJK.N (129655), new object[]{UserID});
				// change the request to get the album of the username we identified
				NetworkRequest photosRequest = null;
				if (forUser)
				{
					photosRequest = new NetworkRequest(string.Format(UserPhotosUrlFormat, APIKey, Page, PerPage, UserID), Folder + OJK.N (129720), OJK.N (129718));
				}
				else
				{
					photosRequest = new NetworkRequest(string.Format(PhotosUrlFormat, APIKey, Page, PerPage), Folder + OJK.N (129737), OJK.N (129718));
				}
				ParsePhotos(FlickrProvider.ResponseCache.W (string.Format(OJK.N (49857), APIKey, Folder), photosRequest, new FlickrManager.ResultHandler(OnPhotosLoaded), false, OnError));
			}
		}

		private void ParseUser(string response)
		{
			if (string.IsNullOrEmpty(response))
			{
				return;
			}
			// Only the first matching element supplies UserID. If none matches, UserID keeps any
			// earlier value.
			IEnumerable<XElement> users = VZL.Q(response).Elements(OJK.N (47539));
			if (users != null)
			{
				if (users.Count() > 0)
				{
					UserID = XmlHelper.GetAttributeValue(users.FirstOrDefault(), OJK.N (129754), "", true);
				}
			}
			// Runs whether or not a user was found, since LoadPhotos itself skips the request when
			// UserID is empty.
			LoadPhotos(UseUserPhotos);
		}
		
		private void ParsePhotos(string response)
		{
			if (!string.IsNullOrEmpty(response))
			{
				// Each matching descendant anywhere in the response becomes one FlickrPhoto. The
				// list is built in full before the lock, so the lock covers only the swap.
				List<A.IGalleryItem> photos = new List<A.IGalleryItem>(from photo in VZL.Q (response).Descendants(OJK.N (3214)) select new FlickrPhoto(photo));
				lock (syncRoot)
				{
					items = photos;
				}
				// Raised after items has been replaced, even for an empty list, so handlers
				// reading ATN see the new list.
				if (VNL != null)
				{
					VNL();
				}
			}
		}
		
        /// <summary>
        /// The error detail is dropped, and QKL subscribers get only the sender.
        /// </summary>
        private void OnError(object sender, A.IDownloadRequest error)
        {
            if (QKL != null)
            {
                QKL (sender);
            }
        }
		
		internal delegate void CompletedCallback ();
		
		/// <summary>
		/// Adapts a string callback to OAL&lt;string&gt;, so each request path can route its
		/// response to its own On*Loaded method.
		/// </summary>
		internal sealed class ResultHandler : OAL<string>
		{
			internal delegate void ResultCallback(string input);
			
			private ResultCallback callback;
			
			public ResultHandler(ResultCallback callback)
			{
				// A null callback would otherwise fail only later inside WFN, so it is rejected at
				// construction.
				if (callback == null)
				{
                    throw new ArgumentNullException();
				}
				this.callback = callback;
			}
			
			/// <summary>
			/// Passes the response through the one-argument ResponseCache.W and hands that result
			/// to the callback. For every path the callback ends in ParseUser or ParsePhotos.
			/// </summary>
			public void WFN(string response)
			{
				YK entry = YK.H (response, Array.Empty<object>());
				callback(FlickrProvider.ResponseCache.W (response));
			}
		}
		
		/// <summary>
		/// The user lookup callback re-enters the two-step path through ParseUser, while the other
		/// three callbacks replace items directly.
		/// </summary>
		private void OnUserLoaded(string response)
		{
			ParseUser(response);
		}
		
		private void OnSearchLoaded(string response)
		{
			ParsePhotos(response);
		}
		
		private void OnUrlLoaded(string response)
		{
			ParsePhotos(response);
		}
		

		private void OnPhotosLoaded(string response)
		{
			ParsePhotos(response);
		}
	}
}
