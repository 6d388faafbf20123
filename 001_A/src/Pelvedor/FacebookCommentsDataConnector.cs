/*
 * Supplies a paged source of comments for the Facebook post named by an item's "post" property,
 * using the shared Facebook connector's graph query, cache and access settings.
 */
namespace Pelvedor
{
	using System.Collections.Generic;

    using Foundation;

    #pragma warning disable 

	[DataConnector("FacebookComments", 0, "facebook comments")]
	[Preserve(AllMembers = true)]
	internal class FacebookCommentsDataConnector : DataConnector<IDataSource>
	{
		protected override string MakeKey(ApplicationItem properties)
		{
			// Items naming the same post share one key; a missing post gives the empty-string key.
			return properties["post"] ?? string.Empty;
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			if (string.IsNullOrEmpty(properties["post"]))
				return null;

			#region source like connector

			// Requests comments in chronological order, 50 per page, with these parameters
			// appended to whatever GraphQuery returns.
			string url = FacebookDataConnector.Instance.GraphQuery(string.Format("{0}/comments", properties["post"])) + "&order=chronological&limit=50";

			return new FacebookDataSource<FacebookModel.RootObject<FacebookModel.Comment>>(new NetworkRequest(url, url.GetHashCode().ToString(), "Instagram/comments"), FacebookDataConnector.Instance.cache, FacebookDataConnector.Access)
			{
				// Paging continues while the response carries a non-empty paging.next link, and
				// that link becomes the next request.
				HasNextPage = (FacebookModel.RootObject<FacebookModel.Comment> rootObj, NetworkRequest request) => rootObj != null && rootObj.paging != null ? !string.IsNullOrEmpty(rootObj.paging.next) : false,
				GetNextPage = (FacebookModel.RootObject<FacebookModel.Comment> rootObj, NetworkRequest request) => request.MakeNextRequest(rootObj.paging.next),
				ParseDataAsListHandler = (type, x) => x.data ?? new List<FacebookModel.Comment>(),
			};
			#endregion
		}
	}
}
