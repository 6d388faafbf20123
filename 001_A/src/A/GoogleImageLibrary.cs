/*
 * Loads gallery items for one account and album from a Picasa-style feed and exposes them through
 * ATN, which fetches on first read. The constructor builds RequestUrl from Username and Folder and
 * wraps it in Request. QP passes that request to ResponseCache.W with this object as the result
 * handler and OnError as the failure callback. Both the immediate result and any later WFN call go
 * to HandleResponse, which turns matching elements into GooglePhoto items, swaps the list under
 * syncRoot and raises VNL.
 */
using System.Collections.Generic;
using System.Linq;

using System.Web.Services.Protocols;

using System.Xml.Linq;
using System.Web;

namespace A
{
    using Pelvedor;
	
	[Pelvedor.Preserve(AllMembers = true)]
    internal sealed class GoogleImageLibrary : EGL<A.IGalleryItem>, OAL<string>, Pelvedor.INetworkRequest
    {

		private string username;
		
        public string Username
        {
            get
            {
                return this.username;
            }
            private set
            {
                this.username = value;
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
		
		private string password;
		
        private string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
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
		
        public string RequestUrl
        {
            get
            {
                // Built on every read from the current Username and Folder. Both are
                // HTML-attribute-encoded before insertion, so "a&b" becomes "a&amp;b".
                return string.Format(OJK.N(130195), HttpUtility.HtmlAttributeEncode(Username), HttpUtility.HtmlAttributeEncode(Folder), OJK.N (130399));
            }
        }
        
        private List<A.IGalleryItem> items;
        
        private object syncRoot = new object();
        public List<A.IGalleryItem> ATN
        {
            get
            {
				// If the immediate result is empty, items stays null and ATN returns null, so the
				// next read calls QP again.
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
        
        public GoogleImageLibrary()
        {
        }
        
        /// <summary>
        /// The album defaults to "", which gives an empty Folder in the URL. The request's cache
        /// name is RequestUrl's hash code as a string plus a fixed suffix.
        /// </summary>
        public GoogleImageLibrary(string username, string password, string album = "") : this()
        {
            Username = username;
            Password = password;
			
			// album
			Folder = album;
            
            Request = new NetworkRequest( RequestUrl, RequestUrl.GetHashCode().ToString() + OJK.N(74816), OJK.N (130417));
        }
		
        public void QP()
        {
			// The cache key is built from Username and Folder, so two instances with the same
			// account and album use the same key.
			HandleResponse(PicasaProvider.ResponseCache.W(string.Format(OJK.N (49857), Username, Folder), Request, this, false, OnError));
        }
		
		private void HandleResponse(string response)
		{
			if (!string.IsNullOrEmpty(response))
			{
				// Every matching descendant becomes one GooglePhoto. The list is built before the
				// lock, so the lock only covers the swap, and VNL fires afterwards even for an
				// empty list.
				List<A.IGalleryItem> photos = new List<A.IGalleryItem>(
					from photo in VZL.Q (response).Descendants(OJK.N (130406))
		            select new GooglePhoto(photo));
				lock (syncRoot)
				{
					items = photos;
				}
				if (VNL != null)
				{
					VNL();
				}
			}
		}
		
		
		/// <summary>
		/// Reached through OAL&lt;string&gt;. The response goes through the one-argument
		/// ResponseCache.W before it is parsed.
		/// </summary>
		public void WFN(string response)
		{
			HandleResponse(PicasaProvider.ResponseCache.W (response));
		}

		public event A.ItemsLoadedHandler VNL;

		public event Pelvedor.DataSourceUpdateFailedEventHandler QKL;
		
        /// <summary>
        /// Only the sender reaches QKL, and the error detail is dropped.
        /// </summary>
        private void OnError(object sender, A.IDownloadRequest error)
        {
            if (QKL != null)
            {
                QKL (sender);
            }
        }
    }
}
