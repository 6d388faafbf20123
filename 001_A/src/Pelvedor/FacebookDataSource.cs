using System;

namespace Pelvedor
{
	/// <summary>
	/// A paged Graph API source. Requests carry the Facebook access token: with a token it updates
	/// at once; without one it shows what the cache holds and updates again once a token arrives.
	/// </summary>
	internal class FacebookDataSource<T> : BasePagingDataSource<T, string>
	{
		public FacebookDataSource(NetworkRequest request, UrlCache<string, string> cacheInstance, FacebookAccess accessToken) :
			base(request, cacheInstance, null, null)
		{
			AccessToken = accessToken;
		}

		public FacebookAccess AccessToken { get; set; }

		/// <summary>
		/// Puts the current token into the request URL, in place of any earlier one.
		/// </summary>
		private void UpdateRequestWithAccessToken()
		{
			if (Request == null || string.IsNullOrEmpty(Request.Url) || !AccessToken.HasAccessToken)
				return;
			Request.Url = FacebookDataConnector.WithAccessToken(Request.Url, AccessToken.AccessToken);
		}

		public override void Update(bool forceRefresh = false)
		{
			if (AccessToken.HasAccessToken)
			{
				UpdateRequestWithAccessToken();
				base.Update(forceRefresh);
			}
			else
			{
				// DataAge above MinValue means the cache already holds data for this request.
				if (!forceRefresh && Cache.DataAge(Request) > DateTime.MinValue)
				{
					base.Update(forceRefresh);
				}

				AccessToken.GetAccessTokenAsync((hasToken, error) =>
				{
					if (hasToken)
					{
						UpdateRequestWithAccessToken();
						base.Update(forceRefresh);
					}
				});
			}
		}
	}
}
