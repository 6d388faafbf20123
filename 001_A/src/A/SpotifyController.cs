/*
 * Prepares an item for the Spotify widget in a fixed order. It ensures a data source keyed by the
 * item's Id exists, then ensures a child with controller type IQB exists. Last, it sets properties
 * through nested EDI.U calls, and the outer call uses an HGI.R text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace A
{
	[UCU ("Spotify")]
	sealed class SpotifyController : XGU
	{
		internal const string SpotifyArtistIdPropertyName = "ArtistId";

		public SpotifyController ()
		{
		}

		public SpotifyController (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
		

		static void AddSpotifyDataSource (Pelvedor.ApplicationItem applicationItem)
		{
			BHI.N (WEB.U (153652), applicationItem);
			
			var spotifyDataSourceUrl = string.Format (WEB.U (203079), applicationItem.Id);
			// The lookup matches the formatted URL ignoring case, so repeated calls for the same
			// item Id reuse the existing source.
			var spotifyDataSource = AJI.JJI.H.XU.BV (spotifyDataSourceUrl, StringComparison.OrdinalIgnoreCase);
			
			if (spotifyDataSource == null) {
				spotifyDataSource = ONI.BV (applicationItem,
				                            spotifyDataSourceUrl, 
				                            WEB.U (574572), 
				                            DRI.amm (WEB.U (574677)), 
				                            DRI.amm (WEB.U (574796)), 
				                            new Guid (WEB.U (574917)), 
				                            IL.DataProviderMethod.GET);
				// A new source copies one parameter of the same key from the item, and an existing
				// source is left untouched.
				spotifyDataSource.SetParameterValue (WEB.U (574990), applicationItem [WEB.U (574990)]);
			}
		}
		
		static void AddOrReuseSpotifyListItemController (Pelvedor.ApplicationItem applicationItem)
		{
			var childController = applicationItem.Children.FirstOrDefault (delegate (Pelvedor.ApplicationItem child) {
				return (child.ControllerType == typeof(IQB));
			});
			
			// When no IQB child is found, a new child is created with an empty name and no
			// parameters and is marked not client-only.
			if (childController == null) {
				var childControllerNode = applicationItem.CreateChild(string.Empty,
				                                              FGI.D (WEB.U (575007)),
				                                              new KeyValuePair<string,string> [0]);
				childControllerNode.Widget = WEB.U (575007);
				childControllerNode.IsClientOnly = false;
			}
		}
		
		public static void PreInitializeWidget (Pelvedor.ApplicationItem applicationItem)
		{
			AddSpotifyDataSource (applicationItem);
			
			AddOrReuseSpotifyListItemController (applicationItem);

			EDI.U (EDI.U (applicationItem, WEB.U (85039), Pelvedor.Resources.TemplateResources.SpotifyAlbumListItem), WEB.U (157579), HGI.R [WEB.U (575040)]);
		}
	}
}
