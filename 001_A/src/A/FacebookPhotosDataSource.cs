/*
 * Builds a paged request for the photos of the configured album through the shared Facebook
 * instance's URL builder, cache and session. Unlike the other Facebook sources, its parser
 * converts each photo with ToCmsItem. Pages therefore yield CMSListContent items rather than raw
 * photo models. The class is registered under two EFO names, so either configuration entry selects
 * it.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Linq;
namespace A
{
	[EPO(AllMembers = true)]
	[EFO("Foto2", 3, "facebook"), EFO("FotoFacebookAlbumDataSource", 3, "Facebook")]
	internal sealed class FacebookPhotosDataSource : SYO<YKY>
	{
		private const int PageSize = 40;
		/// <summary>
		/// These delegates, including the mapping function, are created on the first call and kept
		/// for all later requests.
		/// </summary>
		private static EKY<FacebookModel.RootObject<FacebookModel.Photo>, string, string>.RKY parseHandler;
		private static BKY<FacebookModel.RootObject<FacebookModel.Photo>, string>.CKY hasNextPageHandler;
		private static BKY<FacebookModel.RootObject<FacebookModel.Photo>, string>.UKY nextPageHandler;
		private static Func<FacebookModel.Photo, CMSListContent> toListContentHandler;
		public FacebookPhotosDataSource()
		{
		}
		protected override string AZY(HPY settings)
		{
			string text;
			if ((text = settings[SWQ.Y(207565)]) == null)
			{
				text = string.Empty;
			}
			return text;
		}
		private string BuildAlbumUrl(HPY settings)
		{
			// The album id setting plus a fixed suffix forms the graph path; the URL gets the
			// token placeholder, not the token.
			return FacebookDataSource.Instance.BuildGraphUrl(settings[SWQ.Y(207565)] + SWQ.Y(497803), false);
		}
		protected override YKY TZY(HPY settings)
		{
			if (string.IsNullOrEmpty(settings[SWQ.Y(207565)]))
			{
				return null;
			}
			string text = this.BuildAlbumUrl(settings);
			// The cache key is the URL's string hash code.
			return new FacebookRequest<FacebookModel.RootObject<FacebookModel.Photo>>(new UIO(text, text.GetHashCode().ToString(), SWQ.Y(498011), null, null), FacebookDataSource.Instance.DataCache, FacebookDataSource.Session)
			{
				ParseDataAsListHandler = (FacebookPhotosDataSource.parseHandler ?? (FacebookPhotosDataSource.parseHandler = new EKY<FacebookModel.RootObject<FacebookModel.Photo>, string, string>.RKY(FacebookPhotosDataSource.ParsePhotos))),
				HasNextPage = (FacebookPhotosDataSource.hasNextPageHandler ?? (FacebookPhotosDataSource.hasNextPageHandler = new BKY<FacebookModel.RootObject<FacebookModel.Photo>, string>.CKY(FacebookPhotosDataSource.HasMorePages))),
				GetNextPage = (FacebookPhotosDataSource.nextPageHandler ?? (FacebookPhotosDataSource.nextPageHandler = new BKY<FacebookModel.RootObject<FacebookModel.Photo>, string>.UKY(FacebookPhotosDataSource.GetNextPageRequest)))
			};
		}
		private static object ParsePhotos(Type type, FacebookModel.RootObject<FacebookModel.Photo> root)
		{
			// A null root gives null rather than an empty list; otherwise each photo in root.data
			// is mapped, in order, into a new list.
			if (root != null)
			{
				List<FacebookModel.Photo> data = root.data;
				return (data.Select(FacebookPhotosDataSource.toListContentHandler ?? (FacebookPhotosDataSource.toListContentHandler = new Func<FacebookModel.Photo, CMSListContent>(FacebookPhotosDataSource.ToListContent)))).ToList<CMSListContent>();
			}
			return null;
		}
		private static bool HasMorePages(FacebookModel.RootObject<FacebookModel.Photo> root, UIO request)
		{
			return root != null && root.paging != null && !string.IsNullOrEmpty(root.paging.next);
		}
		private static UIO GetNextPageRequest(FacebookModel.RootObject<FacebookModel.Photo> root, UIO request)
		{
			// Like the comments source, this needs a root whose paging HasMorePages has confirmed.
			return request.R(root.paging.next);
		}
		private static CMSListContent ToListContent(FacebookModel.Photo photo)
		{
			return photo.ToCmsItem();
		}
	}
}
