/*
 * Pages through the photos of the Facebook page named by an item's page value, keyed by that
 * value; items without it yield no instance.
 */
using Pelvedor;
using Pelvedor.IoC;
using System.Linq;
using Android.Graphics;
using Newtonsoft.Json;

namespace Pelvedor
{
	[Preserve (AllMembers = true)]
	[PelvedorService ("FotoFacebookAlbumDataSource", 3, "Facebook"), PelvedorService ("Foto2", 3, "facebook")]
	internal sealed class PageSourcesManager : FacebookManagerGeneric<RestDataSourceItemSync>
	{
		private const int Offset = 40;

		protected override string ManagerKey (DataSourceItem dataSourceItem)
		{
			return dataSourceItem [DataSourceConstants.PageKey] ?? string.Empty;
		}

		string GetHomepageUrl (DataSourceItem dataSourceItem)
		{
			return FacebookSdk.Instance.Get (string.Format ("/{0}/photos", dataSourceItem [DataSourceConstants.PageKey]), false);
		}

		protected override RestDataSourceItemSync CreateInstance (DataSourceItem dataSourceItem)
		{
			if (string.IsNullOrEmpty (dataSourceItem [DataSourceConstants.PageKey])) {
				return null;
			}

			// The path is "/{page}/photos"; for example, a page value of 123 gives "/123/photos"
			// before FacebookSdk builds the request string.
			var url = GetHomepageUrl (dataSourceItem);

			return new SocialManager<FacebookModel.RootObject<FacebookModel.Photo>> (new HttpWebRequestData (url, url.GetHashCode ().ToString (), HttpRequestType.HttpGet, null, null), Settings.CacheFolder, FacebookSdk.Instance) {
				
				// Each photo becomes a CMS item, and a null response yields null rather than an
				// empty list.
				ParseDataAsListHandler = (type, facebookRootObject) => facebookRootObject != null ? facebookRootObject.data.Select (p => p.ToCmsItem ()).ToList () : null,
				HasNextPage = (a, x) => {
					// Another page exists only when the response carries a non-empty paging.next
					// link, which GetNextPage then sets as the request URI.
					return a != null && a.paging != null && !string.IsNullOrEmpty (a.paging.next);
				},
				GetNextPage = (a, x) => {
					return x.SetUri (a.paging.next);
				}
			};
		}
	}
}
