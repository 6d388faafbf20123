/*
 * Lists the Facebook albums under the object given by an item's url value, keyed by that value;
 * items without it produce no instance.
 */
using System.Linq;
using Android.Graphics;
using Pelvedor.IoC;
using Newtonsoft.Json;

namespace Pelvedor
{
	[Preserve (AllMembers = true)]
	[PelvedorService ("Foto2", 2)]
	[PelvedorService ("FotoFacebookAlbumDataSource", 2, "Facebook")]
	internal sealed class PageSources2Manager : FacebookManagerGeneric<RestDataSourceItemSync>
	{
		protected override string ManagerKey (DataSourceItem dataSourceItem)
		{
			return dataSourceItem [DataSourceConstants.UrlKey] ?? string.Empty;
		}

		protected override RestDataSourceItemSync CreateInstance (DataSourceItem dataSourceItem)
		{
			if (string.IsNullOrEmpty (dataSourceItem [DataSourceConstants.UrlKey])) {
				return null;
			}
			// The string returned here is used as the request URL, and its hash code string as the
			// next argument.
			var t = FacebookSdk.Instance.Get (string.Format ("{0}/albums", dataSourceItem [DataSourceConstants.UrlKey]), false);
			return new SocialManager<FacebookModel.RootObject<FacebookModel.Album>> (new HttpWebRequestData (t, t.GetHashCode ().ToString (), HttpRequestType.HttpGet, null, null), Settings.CacheFolder, FacebookSdk.Instance) {
				
				// Albums with a count of zero are dropped and the rest are converted to CMS items;
				// a null response gives null.
				ParseDataAsListHandler = (type, facebookRootObject) => facebookRootObject != null ? facebookRootObject.data.Where (folder => folder.count != 0).Select (folder => folder.ToCmsItem ()).ToList () : null
			};
		}
	}
}
