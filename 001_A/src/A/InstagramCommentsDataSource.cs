/*
 * Builds the request for one item's comments. YVI returns one property of the query item, or an
 * empty string when it is absent. TVI formats that value and the shared token into a URL. It then
 * wraps the URL in an InstagramRequest that uses the registered InstagramDataSource's queue and
 * token provider.
 */
using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	[RCU ("InstagramComments", 0, "Instagram comments")]
	[PNU (AllMembers = true)]
	sealed class InstagramCommentsDataSource : GIU<WJI>
	{
		public InstagramCommentsDataSource ()
		{
		}

		protected override string YVI (ApplicationItem query)
		{
			var id = query [WEB.U (192754)];
			if (id == null) {
				id = String.Empty;
			}
			return id;
		}
		
		protected override WJI TVI (ApplicationItem query)
		{
			if (String.IsNullOrEmpty (query [WEB.U (192754)])) {
				return null;
			}
				
			var url = String.Format (WEB.U (567083), query [WEB.U (192754)], InstagramDataSource.TokenProvider.Token);
			
			var request = new InstagramRequest<InstagramCommentRootObject<Caption>> (new NetworkRequest(url, url.GetHashCode ().ToString (), WEB.U (497408), null, null), InstagramDataSource.TheOne.InstagramRequestQueue, InstagramDataSource.TokenProvider);
			// Returning false means only the first page of comments is ever fetched.
			request.HasNextPage = delegate(InstagramCommentRootObject<Caption> data, NetworkRequest currentRequest) {
				return false;
			};
			// A response without data yields an empty list rather than null.
			request.ParseDataAsListHandler = delegate(Type itemType, InstagramCommentRootObject<Caption> data) {
				return data.data ?? new List<Caption>();
			};
			
			return request;
		}
	}
}
