/*
 * Instagram paging data source that makes sure a token is available before fetching, using the
 * InstagramAccess it is given.
 */
using System;
using Pelvedor.Dataconnectors;

namespace Pelvedor
{
	internal class InstagramDataSource<T>: BasePagingDataSource<T, string> {

		private Pelvedor.Dataconnectors.Instagram.InstagramAccess _accessToken;
		public Pelvedor.Dataconnectors.Instagram.InstagramAccess AccessToken { 
			get { return _accessToken; } 
			set { _accessToken = value; }
		}

		public InstagramDataSource(NetworkRequest request, UrlCache<string, string> cacheInstance, Pelvedor.Dataconnectors.Instagram.InstagramAccess accessToken) :
			base(request, cacheInstance, null, null) {
				AccessToken = accessToken;
		}
		
		private void UpdateRequestWithAccessToken() {
		}
		
		public override void Update(bool forceRefresh = false) {
			
			if (AccessToken.HasAccessToken()) {
				UpdateRequestWithAccessToken();
				base.Update(forceRefresh);
			}
			else {
                // Without a token, cached data is served at once unless a refresh is forced, then
                // a token is requested; if one arrives, Update runs again, so base.Update can run
                // twice for one call.
                if (!forceRefresh && Cache.DataAge(Request) > DateTime.MinValue)
                {
                    base.Update(forceRefresh);
                }

                AccessToken.GetAccessTokenAsync( (hasToken) => {
					if (hasToken) {
						this.UpdateRequestWithAccessToken();
						base.Update(forceRefresh);
					}
				});	
			}
		}

		protected override void UpdateFailedHandler(object ex, IDataRequest request)
		{
			base.UpdateFailedHandler(ex, request);
		}

	}
}
