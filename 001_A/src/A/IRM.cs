/*
 * Connector that, for an item with a non-empty id, builds a paged request for that id's photos,
 * and returns null otherwise. Each page is parsed into a list of content items, and further pages
 * are requested from the previous response's paging link until that link is empty.
 */
using A;
using A;
using System;
using System.Linq;
using FacebookModel;
using ICSharpCode.SharpZipLib.Core;

namespace A {
	[ZAD(AllMembers = true)]
	[ABD("Foto2", 3, "facebook")]
	[ABD("FotoFacebookAlbumDataSource", 3, "Facebook")]
	internal sealed class IRM : AMD<PLM>
	{
		private const int PageSize = 40;

		protected override string IUM(XCD D)
		{
			return D[KHJ.J(209563)] ?? string.Empty;
		}

		private string BuildPhotosUrl(XCD D)
		{
			return FacebookDataSource.Instance.BuildGraphUrl(D[KHJ.J(209563)] + KHJ.J(501648), false);
		}

		protected override PLM NUM(XCD D)
		{
			if (string.IsNullOrEmpty(D[KHJ.J(209563)]))
				return null;

			string url = this.BuildPhotosUrl(D);
			return new YRM<FacebookModel.RootObject<FacebookModel.Photo>>(new JKD(url, url.GetHashCode().ToString(), KHJ.J(501856), null, null), FacebookDataSource.Instance.DataCache, FacebookDataSource.Session)
			{
				ParseDataAsListHandler = ToCmsItems,

				HasNextPage = HasMorePages,
				GetNextPage = NextPageRequest,
			};
		}

		/// <summary>
		/// A null page gives null rather than an empty list.
		/// </summary>
		private static object ToCmsItems(Type D, RootObject<Photo> J)
		{
			if (J != null)
			{
				return (from photo in J.data
						select photo.ToCmsItem()).ToList();
			}
			return null;
		}

		/// <summary>
		/// Only a non-empty next link counts as another page; a missing paging block ends paging.
		/// </summary>
		private static bool HasMorePages(RootObject<Photo> D, JKD J)
		{
			if (D != null && D.paging != null)
			{
				return !string.IsNullOrEmpty(D.paging.next);
			}

			return false;
		}

		private static JKD NextPageRequest(RootObject<Photo> D, JKD J)
		{
			return J.X(D.paging.next);
		}

	}
}
