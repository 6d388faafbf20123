using Pelvedor;
using Pelvedor.Dataconnectors.Facebook;
using System;
using System.Linq;

namespace Pelvedor.Dataconnectors.Facebook
{
	/// <summary>
	/// FacebookPhotosDataConnector connector
	/// </summary>
	[DataConnector("FotoFacebookAlbumDataSource", 3, "Facebook")]
	[DataConnector("Foto2", 3, "facebook")]
	[Foundation.Preserve(AllMembers = true)]
	internal class FacebookPhotosDataConnector : DataConnector<IDataSource>
	{
		const int Items = 40;

		#region Create DataSource by ApplicationItem properties

		/// <summary>
		/// Create a unique database secondary key
		/// from the component properties
		/// </summary>
		/// <param name="properties">The properties to create the key with</param>
		/// <returns>Returns a key based on the component properties</returns>
		protected override string MakeKey(ApplicationItem properties)
		{
			// An absent albumId gives an empty key; MakeDataSource then returns null for it.
			return properties["albumId"] ?? String.Empty;
		}

		string BuildUrl(ApplicationItem properties)
		{
			// comments and likes ask for one entry each with summary(true), so the response
			// carries totals without the full lists.
			var s = properties["albumId"] + "/photos?fields=id,name,created_time,images,comments.limit(1).summary(true),likes.limit(1).summary(true)";
			return FacebookDataConnector.Instance.GraphQuery(s, false);
		}

        /// <summary>
        /// Creates a FacebookPhotosDataSource based on the component properties.
        /// </summary>
        /// <param name="properties">The properties to instantiate the FacebookPhotosDataSource with</param>
        /// <returns>Returns an initialized FacebookPhotosDataSource instance</returns>
        protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			if (string.IsNullOrEmpty(properties["albumId"]))
			{
				return null;
			}

			var url = BuildUrl(properties);
			// The cache key is the URL's hash as text, so equal URLs share one cached response.
			var dataSource = new FacebookDataSource<FacebookModel.RootObject<FacebookModel.Photo>>(new NetworkRequest(url, url.GetHashCode().ToString(), "Facebook/photos"), FacebookDataConnector.Instance.cache, FacebookDataConnector.Access);
			dataSource.ParseDataAsListHandler = (type, obj) =>
			{
				if (obj != null)
					return obj.data.Select(a => a.ToCmsItem()).ToList();

				return null;
			};
			    
			dataSource.HasNextPage = (rootObj, request) =>
			{
				// A next page exists only while the response has a non-empty paging.next.
				return rootObj != null && rootObj.paging != null && !string.IsNullOrEmpty(rootObj.paging.next);
			};
			dataSource.GetNextPage = (rootObj, request) =>
			{
				// Reads paging without checks, so this relies on HasNextPage having returned true
				// first.
				return request.MakeNextRequest(rootObj.paging.next);
			};
			return dataSource;
		}

        #endregion
    }
}
