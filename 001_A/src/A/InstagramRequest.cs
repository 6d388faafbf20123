/*
 * Puts an access-token check in front of each base request, using DataProvider to check for or
 * fetch the token.
 */
using System;

namespace A
{
	sealed class InstagramRequest<U> : Pelvedor.TFI<U, string>
	{
		ZRB dataProvider;
		public InstagramRequest (Pelvedor.NetworkRequest request, Pelvedor.UrlCache<string, string> queue, ZRB dataProvider) : base (request, queue, null, null, null)
		{
			DataProvider = dataProvider;	
		}

		public ZRB DataProvider {
			get {
				return this.dataProvider;
			}
			set {
				this.dataProvider = value;
			}
		}
		
		void RefreshData ()
		{
		}
		
		public override void AY (bool userInitiatedRequest = false)
		{
			if (DataProvider.HasAccessToken ()) {
				RefreshData ();
				base.AY (userInitiatedRequest);
				return;
			}
				
			// Without a token, an automatic request still runs once right away when the cache has
			// data for it, and again after a token arrives. A user-initiated request waits for the
			// token. A failed token fetch runs nothing further.
			if (!userInitiatedRequest) {
				if (Cache.DataAge (Request) > DateTime.MinValue) {
					base.AY (userInitiatedRequest);
				}
			}
			
			DataProvider.GetAccessTokenAsync (delegate (bool success) {
				if (success) {
					RefreshData ();
					DownloadData (userInitiatedRequest);
				}
			});
		}
		
		protected override void UZI (object result, Pelvedor.IDataRequest request)
		{
			base.UZI (result, request);
		}
		
		void DownloadData (bool userInitiatedRequest)
		{
			base.AY (userInitiatedRequest);
		}
	}
}
