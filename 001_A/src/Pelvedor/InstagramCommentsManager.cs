/*
 * Builds a comments source for one Instagram media item, keyed by the item's path value; an empty
 * path yields no instance.
 */
using Pelvedor.IoC;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Instagram socail data source manager.
	/// </summary>
	[PelvedorService ("InstagramComments", 0, "Instagram comments"), Preserve (AllMembers = true)]
	internal sealed class InstagramCommentsManager : FacebookManagerGeneric<RestDataSourceItemSync>
	{
		protected override string ManagerKey (DataSourceItem dataSourceItem)
		{
			return dataSourceItem [DataSourceConstants.PathKey] ?? string.Empty;
		}

		protected override RestDataSourceItemSync CreateInstance (DataSourceItem dataSourceItem)
		{
			if (string.IsNullOrEmpty (dataSourceItem [DataSourceConstants.PathKey])) {
				return null;
			}

			// The token is read once, when the instance is created, and embedded in the URL; the
			// URL's hash code string is passed alongside it.
			var endpoint = string.Format ("media/{0}/comments?access_token={1}", dataSourceItem [DataSourceConstants.PathKey], FotoAuthenticationManager.Instance.Token);
			var signRequest = new HttpWebRequestData (endpoint, endpoint.GetHashCode ().ToString (), HttpRequestType.HttpGet, null, null);
			return new SocialManager<InstagramCommentRootObject<Caption>> (signRequest, Settings.CacheFolder, FotoAuthenticationManager.Instance) {
				
				HasNextPage = (a, x) => {
					return false;
				},
				ParseDataAsListHandler = (a, b) => {
					return b.data ?? new System.Collections.Generic.List<Caption>();
				}
			};
		}
	}
}
