/*
 * Providers that turn a Pelvedor.ApplicationItem's settings into content sources: Facebook
 * comments, a page feed and events, Flickr, Picasa and CMS photos. Each provider overrides CKN,
 * which derives a key string from the settings, and RKN, which builds the request or library
 * object for those same settings. The Facebook providers all go through FacebookProvider.Instance
 * for URL building, the shared ResponseCache and the session object, and they attach lambdas that
 * pull the data list out of a response and follow paging.next to the next page. CmsPhotoAlbum
 * copies a CMS list into gallery items as soon as it is built.
 */
using System;
using System.IO;
using System.Collections;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using Pelvedor;

namespace A
{
	[Pelvedor.Preserve ( AllMembers = true )]
	[ON ( "FacebookComments", 0, "facebook comments" )]
	sealed class FacebookCommentsProvider : YPL<TCL>
	{
		/// <summary>
		/// A missing setting becomes an empty string, so the returned key is never null.
		/// </summary>
		protected override string CKN(Pelvedor.ApplicationItem settings)
		{
			string objectId = settings [ OJK.N ( 127100 ) ];
			if ( objectId == null ) {
				objectId = string.Empty;
			}
			return objectId;
		}

		protected override TCL RKN(Pelvedor.ApplicationItem settings)
		{
			// Without an object id no request is built and the caller gets null.
			if ( !string.IsNullOrEmpty ( settings [ OJK.N ( 127100 ) ] ) ) {
				string url = FacebookProvider.Instance.BuildGraphUrl ( string.Format ( OJK.N ( 127109 ), new object[1] {
					settings [ OJK.N ( 127100 ) ]
				} ), false ) + OJK.N ( 127134 );
				// The cache key is the URL's hash code as text, so two calls for the same object
				// share an entry.
				return new FacebookRequest<FacebookModel.RootObject<FacebookModel.Comment>> ( new NetworkRequest( url, url.GetHashCode ().ToString (), OJK.N ( 127193 ), null, null ), FacebookProvider.Instance.ResponseCache, FacebookProvider.Session ) {
					HasNextPage = ( root, request ) => {
						if ( root == null || root.paging == null )
							return false;
						return !string.IsNullOrEmpty ( root.paging.next );
					},
					GetNextPage = ( root, request ) => request.MakeNextRequest ( root.paging.next ),
					ParseDataAsListHandler = ( type, root ) => {
						if ( root.data == null )
							return new List<FacebookModel.Comment> ();
						return root.data;
					}
				};
			}
			return null;
		}
	}


	[Pelvedor.Preserve ( AllMembers = true )]
	[ON ( "Facebook", 0, "facebook" )]
	sealed class FacebookProvider : YPL<TCL>
	{
		KZ session;
		public NPL<string, string> ResponseCache;

		/// <summary>
		/// The object from SPL.Q is cast with "as", so this is null when it is not a
		/// FacebookProvider. Session and the other Facebook providers then fail with a
		/// NullReferenceException.
		/// </summary>
		public static FacebookProvider Instance
		{
			get
			{
				return ( object ) SPL.Q<TCL> ( OJK.N ( 63066 ), 0 ) as FacebookProvider;
			}
		}

		public static KZ Session
		{
			get
			{
				return FacebookProvider.Instance.session;
			}
		}

		public FacebookProvider()
		{
			this.session = new KZ ();
			// The reader consumes the whole response stream as text. Disposing the StreamReader
			// also closes that stream.
			NPL<string, string>.ZAL reader = stream => {
				using ( StreamReader streamReader = new StreamReader ( stream ) )
					return streamReader.ReadToEnd ();
			};
			string cacheName = OJK.N ( 128130 );
			string cacheSuffix = string.Empty;
			int capacity = 25;
			TimeSpan lifetime = new TimeSpan ( 0, 5, 0 );
			// Responses are kept in a cache with 25 entries and a five-minute lifetime. The
			// comments and events providers reuse this same instance.
			this.ResponseCache = new NPL<string, string> ( capacity, cacheName, cacheSuffix, reader, lifetime, 8, null );
		}

		protected override string CKN(Pelvedor.ApplicationItem settings)
		{
			string pageId = settings [ OJK.N ( 127318 ) ];
			if ( pageId == null ) {
				pageId = string.Empty;
			}
			return pageId;
		}

		private string BuildFeedUrl(string pageId, int limit, string cursor, bool flag)
		{
			return BuildGraphUrl ( string.Format ( OJK.N ( 127333 ), pageId ), false );
		}

		protected override TCL RKN(Pelvedor.ApplicationItem settings)
		{
			// The check reads one settings key, while the page id is then taken from a different
			// key.
			if ( string.IsNullOrEmpty ( settings [ OJK.N ( 127318 ) ] ) )
				return null;
			int limit = 20;
			string pageId = settings [ OJK.N ( 12341 ) ];
			string url = BuildFeedUrl ( pageId, limit, null, false );
			// The key is a fixed prefix plus the page id rather than a URL hash, so every feed
			// request for one page maps to the same cache entry.
			string cacheKey = OJK.N ( 127673 ) + pageId;
			return new FacebookRequest<FacebookModel.RootObject<FacebookModel.WallMessage>> ( new NetworkRequest( url, cacheKey, OJK.N ( 127684 ), null, null ), this.ResponseCache, this.session ) {
				ParseDataAsListHandler = ( type, root ) => {
					if ( root.data == null )
						return new List<FacebookModel.WallMessage> ();
					return root.data;
				},
				HasNextPage = ( root, request ) => {
					if ( root != null && root.paging != null )
						return !string.IsNullOrEmpty ( root.paging.next );
					return false;
				},
				GetNextPage = ( root, request ) => {
					if ( root != null && root.paging != null )
						return request.MakeNextRequest ( root.paging.next );
					return null;
				}
			};
		}

		public string BuildGraphUrl(string path, bool withToken = false)
		{
			string format = OJK.N ( 127713 );
			object[] args = new object[4];
			args [ 0 ] = FacebookHelper.GetCurrentApiVersion ();
			args [ 1 ] = path;
			string separator;
			// The separator is one of two strings, chosen by whether the first one already appears
			// in the path. Callers can therefore pass paths that already carry their own
			// parameters.
			if ( !path.Contains ( OJK.N ( 10653 ) ) )
				separator = OJK.N ( 10653 );
			else
				separator = OJK.N ( 126474 );
			args [ 2 ] = separator;
			// With withToken set, the session's R value fills the last slot; otherwise a fixed
			// string goes there.
			args [ 3 ] = withToken ? this.session.R : OJK.N ( 127230 );
			return string.Format ( format, args );
		}

		public string BuildResourceUrl(string id)
		{
			string encodedId = LSL.T ( id );
			// When the session's D flag is set, the URL goes through BuildGraphUrl with the token.
			// Otherwise a plain versioned URL is formatted with no token slot.
			if ( this.session.D )
				return this.BuildGraphUrl ( string.Format ( OJK.N ( 127820 ), encodedId ), true ) + OJK.N ( 127843 );
			return string.Format ( OJK.N ( 127866 ), FacebookHelper.GetCurrentApiVersion (), encodedId );
		}

		public TCL LoadUser(string userId, Action<FacebookModel.User, string> callback)
		{
			// The URL is built before the empty check but is only used on the non-empty branch.
			string url = BuildGraphUrl ( userId + OJK.N ( 127949 ), false );
			if ( string.IsNullOrEmpty ( userId ) ) {
				// For an empty id the callback runs at once with a message from L.S, and no
				// request object is returned.
				callback ( null, L.S [ OJK.N ( 128062 ) ] );
				return null;
			} else {
				FacebookRequest<FacebookModel.User> request = new FacebookRequest<FacebookModel.User> ( new NetworkRequest( url, url.GetHashCode ().ToString (), OJK.N ( 128103 ), null, null ), this.ResponseCache, this.session );
				// Exactly one of these two handlers reports through the callback: the error one
				// passes a description from FacebookAccess, the success one passes the cast
				// DataObject.
				request.QKL += error => callback ( null, FacebookAccess.GetErrorDescription ( error ) );
				request.VNL += () => callback ( ( FacebookModel.User ) request.DataObject, null );
				request.QP ( false );
				return request;
			}
		}
	}

	[Pelvedor.Preserve ( AllMembers = true )]
	[ON ( "Events", 4, "Facebook" )]
	internal sealed class FacebookEventsProvider : YPL<TCL>
	{
		protected override string CKN(Pelvedor.ApplicationItem settings)
		{
			string pageId = settings [ OJK.N ( 64793 ) ];
			if ( pageId == null ) {
				pageId = string.Empty;
			}
			return pageId;
		}

		protected override TCL RKN(Pelvedor.ApplicationItem settings)
		{
			if ( string.IsNullOrEmpty ( settings [ OJK.N ( 64793 ) ] ) )
				return null;
			// Values from NDL.J for six months ahead and six months back, each cast to int, are
			// formatted into the path after the page id. The window moves with every call to
			// DateTime.Now.
			string url = FacebookProvider.Instance.BuildGraphUrl ( OJK.N ( 128157 ) + settings [ OJK.N ( 64793 ) ] + string.Format ( OJK.N ( 128168 ), ( int ) NDL.J ( DateTime.Now.AddMonths ( 6 ) ), ( int ) NDL.J ( DateTime.Now.AddMonths ( -6 ) ) ), false );
			NPL<string, string> cache = FacebookProvider.Instance.ResponseCache;
			KZ session = FacebookProvider.Session;
			return new FacebookRequest<FacebookModel.RootObject<FacebookModel.Event>> ( new NetworkRequest( url, url.GetHashCode ().ToString (), OJK.N ( 128372 ), null, null ), cache, session );
		}
	}

	[Pelvedor.Preserve ( AllMembers = true )]
	sealed class CategoryListContent : CMSListContent
	{
		CMSListContent selected;

		public CategoryListContent(CMSListContent content)
			: base ( content )
		{
		}

		/// <summary>
		/// Falls back to the inherited Category when nothing is selected. SetSelected(null) brings
		/// that fallback back.
		/// </summary>
		public string DisplayName
		{
			get
			{
				if ( this.selected != null )
					return this.selected.Name;
				return this.Category;
			}
		}

		public CMSListContent Selected
		{
			get {
				return this.selected;
			}
		}

		public void SetSelected(CMSListContent content)
		{
			this.selected = content;
		}
	}

	[ON ( "Foto", 1, "Flickr" )]
	[Pelvedor.Preserve ( AllMembers = true )]
	sealed class FlickrProvider : YPL<A.FlickrManager>
	{
		FlickrSearchOption searchOption;

		private FlickrSearchOption FlickrSearchOption
		{
			get
			{
				return this.searchOption;
			}
			set
			{
				this.searchOption = value;
			}
		}

		protected override string CKN(Pelvedor.ApplicationItem settings)
		{
			string query = settings [ OJK.N ( 128412 ) ];
			// Splitting on commas decides the mode. For example "a,b" gives two parts and falls
			// through to SearchPhrase, with the whole setting URL-encoded.
			string[] parts = settings [ OJK.N ( 128412 ) ].Split ( new char[1] {
				','
			} );
			GroupCollection groups = Regex.Match ( query, OJK.N ( 128425 ), RegexOptions.Compiled | RegexOptions.IgnoreCase ).Groups;
			// A single entry that looks like a URL, or that the pattern matches, is treated as a
			// URL. The match is used as the key, or else the entry itself.
			if ( parts.Count<string> () < 2 && ( this.IsUrl ( settings [ OJK.N ( 128412 ) ] ) || groups [ 0 ].Success ) ) {
				this.FlickrSearchOption = FlickrSearchOption.Url;
				return groups [ 0 ].Success ? groups [ 0 ].Value : settings [ OJK.N ( 128412 ) ];
			}
			// A single entry that is neither a URL nor a pattern match, such as "someone", becomes
			// User and is returned unencoded.
			this.FlickrSearchOption = parts.Length != 1 ? FlickrSearchOption.SearchPhrase : FlickrSearchOption.User;
			return this.FlickrSearchOption == FlickrSearchOption.User ? settings [ OJK.N ( 128412 ) ] : HttpUtility.UrlEncode ( settings [ OJK.N ( 128412 ) ] );
		}

		private bool IsUrl(string value)
		{
			// Besides the pattern, any slash counts: "x/y" splits into two pieces and is treated
			// as a URL.
			if ( new Regex ( OJK.N ( 128478 ), RegexOptions.Compiled | RegexOptions.IgnoreCase ).Matches ( value ).Count > 0 )
				return true;
			return value.Split ( '/', StringSplitOptions.None ).Count<string> () > 1;
		}

		protected override A.FlickrManager RKN(Pelvedor.ApplicationItem settings)
		{
			this.FlickrSearchOption = FlickrSearchOption.Url;
			// Arguments are evaluated left to right, so CKN runs before the property is read. The
			// option passed is the one CKN chose, not the Url set just above.
			return new A.FlickrManager ( OJK.N ( 128517 ), this.CKN ( settings ), this.FlickrSearchOption );
		}

		/// <summary>
		/// A static cache shared by all Flickr providers, with 5 entries and a one-hour lifetime.
		/// </summary>
		internal static NPL<string, string> ResponseCache = new NPL<string, string> ( 5, OJK.N ( 128582 ), string.Empty, new NPL<string, string>.ZAL ( stream => {
			using ( StreamReader streamReader = new StreamReader ( stream ) )
				return streamReader.ReadToEnd ();
		} ), new TimeSpan ( 1, 0, 0 ), 8, null );
	}

	[Pelvedor.Preserve ( AllMembers = true )]
	[DataConnector ( "Foto", 2, "Picasa" )]
	sealed class PicasaProvider : YPL<A.GoogleImageLibrary>
	{
		internal static NPL<string, string> ResponseCache = new NPL<string, string> ( 25, OJK.N ( 128628 ), string.Empty, new NPL<string, string>.ZAL ( stream => {
			using ( StreamReader streamReader = new StreamReader ( stream ) )
				return streamReader.ReadToEnd ();
		} ), new TimeSpan ( 1, 0, 0 ), 8, null );

		protected override string CKN(Pelvedor.ApplicationItem settings)
		{
			// The key combines three settings. The constructor below receives the same values in a
			// different order.
			return string.Format ( OJK.N ( 128605 ), settings [ OJK.N ( 47539 ) ], settings [ OJK.N ( 128412 ) ], settings [ OJK.N ( 83673 ) ] );
		}

		protected override A.GoogleImageLibrary RKN(Pelvedor.ApplicationItem settings)
		{
			return new A.GoogleImageLibrary ( settings [ OJK.N ( 47539 ) ], settings [ OJK.N ( 83673 ) ], settings [ OJK.N ( 128412 ) ] );
		}
	}

	[Pelvedor.Preserve(AllMembers = true)]
	[ON("Foto", 3, "Pelvedor CMS")]
	internal sealed class CmsPhotoProvider : YPL<CmsPhotoAlbum>
	{
		protected override string CKN(Pelvedor.ApplicationItem settings)
		{
			return string.Format(OJK.N(128651), settings.Id);
		}

		protected override CmsPhotoAlbum RKN(Pelvedor.ApplicationItem settings)
		{
			return new CmsPhotoAlbum(DataManager.GetCMSList(FindSettingsRoot(settings), true, new Guid?()));
		}

		/// <summary>
		/// Walks up while the item is client-only and has a parent. For a client-only item whose
		/// parent is not client-only and has its own parent, the parent is returned. Reaching an
		/// item with no parent gives null, even when that item is not client-only.
		/// </summary>
		private Pelvedor.ApplicationItem FindSettingsRoot(Pelvedor.ApplicationItem settings)
		{
			if (!settings.IsClientOnly || settings.Parent == null)
			{
				if (settings.Parent == null)
					return null;
				return settings;
			}
			return FindSettingsRoot(settings.Parent);
		}
	}

	[Pelvedor.Preserve(AllMembers = true)]
	sealed class CmsPhotoAlbum : EGL<A.IGalleryItem>
	{
		object syncRoot = new object();
		List<A.IGalleryItem> photos;

		/// <summary>
		/// An album made with the parameterless constructor never creates its list, so this returns
		/// null.
		/// </summary>
		public List<A.IGalleryItem> ATN
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.photos;
				}
			}
		}

		public event A.ItemsLoadedHandler VNL;

		public event Pelvedor.DataSourceUpdateFailedEventHandler QKL;

		public CmsPhotoAlbum()
		{
		}

		public CmsPhotoAlbum(Pelvedor.CMSList content)
		{
			// The list is created before the null check, so a null content gives an empty album
			// rather than a null list.
			this.photos = new List<A.IGalleryItem>();
			if (content != null)
			{
				lock (this.syncRoot)
				{
					// AddPhoto always returns true, so All does not stop early and every entry is
					// added.
					content.All<CMSListContent>(this.AddPhoto);
				}
			}
		}

		/// <summary>
		/// Only raises VNL synchronously when there are subscribers; the photos are already loaded
		/// by the constructor.
		/// </summary>
		public void QP()
		{
			if (this.VNL != null)
			{
				this.VNL();
			}
		}

		private void RaiseFailed(object error)
		{
			if (this.QKL != null)
			{
				this.QKL(error);
			}
		}

		private bool AddPhoto(CMSListContent content)
		{
			// The same image URL is passed for both of the first two arguments, and the name is
			// HTML-decoded for display.
			this.photos.Add(new GalleryItem(AppData.GetImageUrl(content.ImageId, -1, new Guid?(), false), AppData.GetImageUrl(content.ImageId, -1, new Guid?(), false), DataExtensions.HtmlDecode(content.Name)));
			return true;
		}
	}
}
