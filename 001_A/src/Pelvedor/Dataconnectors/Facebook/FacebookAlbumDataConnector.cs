using Pelvedor;
using Pelvedor.Dataconnectors.Facebook;
using System;
using System.Linq;

namespace Pelvedor.Dataconnectors.Facebook
{
	/// <summary>
	/// FacebookAlbumDataConnector connector
	/// </summary>
	[DataConnector("FotoFacebookAlbumDataSource", 2, "Facebook")]
	[DataConnector("Foto2", 2)]
	[Foundation.Preserve(AllMembers = true)]
	internal class FacebookAlbumDataConnector : DataConnector<IDataSource>
	{
		#region Create DataSource by ApplicationItem properties

		/// <summary>
		/// Create a unique database secondary key
		/// from the component properties
		/// </summary>
		/// <param name="properties">The properties to create the key with</param>
		/// <returns>Returns a key based on the component properties</returns>
		protected override string MakeKey(ApplicationItem properties)
		{
			// An absent SearchPhrase gives an empty key; MakeDataSource then returns null for it.
			return properties["SearchPhrase"] ?? String.Empty;
		}

		/// <summary>
		/// Creates a FacebookAlbumDataSource based on the component properties.
		/// </summary>
		/// <param name="properties">The properties to instantiate the FacebookAlbumDataSource with</param>
		/// <returns>Returns an initialized FacebookAlbumDataSource instance</returns>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			if (string.IsNullOrEmpty(properties["SearchPhrase"]))
			{
				return null;
			}
			// SearchPhrase is the graph node whose albums are listed, at most 25 per request.
			var url = FacebookDataConnector.Instance.GraphQuery(properties["SearchPhrase"] + "/albums?fields=id,name,count,description,from,created_time,cover_photo{id}&limit=25", false);
			// The cache key is the URL's hash as text, so equal URLs share one cached response.
			var dataSource = new FacebookDataSource<FacebookModel.RootObject<FacebookModel.Album>>(new NetworkRequest(url, url.GetHashCode().ToString(), "Facebook/albums")
			, FacebookDataConnector.Instance.cache, FacebookDataConnector.Access);
			dataSource.ParseDataAsListHandler = (type, obj) =>
			{
				if(obj!=null)
					return obj.data.Where(a=>a.count!=0).Select(a => a.ToCmsItem()).ToList();
				return null;
			};

			return dataSource;
		}
		#endregion
	}
}
