/*
 * Shows albums for the artist named by the item's ArtistId. PreInitializeWidget makes sure a web
 * service entry carrying the artist parameter exists. It adds a child item for the track list if
 * none is present, then sets the list template and the empty text.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Resources;

namespace Pelvedor
{
	/// <summary>
	/// Shows albums of an artist.
	/// </summary>
	[GK("Spotify")]
	internal sealed class SpotifyAlbumsController : KTK
	{
		internal const String ArtistId = "ArtistId";

		public SpotifyAlbumsController()
		{

		}

		/// <summary>
		/// Required for Android
		/// </summary>
		public SpotifyAlbumsController(IntPtr x, global::Android.Runtime.JniHandleOwnership y)
			: base(x, y)
		{

		}

		static void AddDefaultWebAlbumListParametersIfNeccessary(DPI applicationItem)
		{
			BHI.Q(MBZ.I(107314), applicationItem);
			String key = String.Format(MBZ.I(271219), applicationItem.Id);
			// ArtistId is copied only when the entry is created, so an existing entry keeps its
			// earlier value.
			if (Pelvedor.AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(key, StringComparison.OrdinalIgnoreCase) == null)
			{
				OEK.XE(applicationItem, key, MBZ.I(271266), TAI.ane(MBZ.I(271371)), TAI.ane(MBZ.I(271490)), new Guid(MBZ.I(271611)), PB.DataProviderMethod.GET)
					.SetParameterValue(ArtistId, applicationItem[ArtistId]);
			}
		}

		static void AddSpotifyListAlbumItemControllerIfNeccessary(DPI dpi)
		{
			// Creation is skipped when any child already has SpotifyTrackListController as its
			// controller type.
			if (dpi.Children.FirstOrDefault(s => s.ControllerType == typeof(SpotifyTrackListController)) == null)
			{
				DPI listItemControllerDpi = dpi.UE(String.Empty, AUI.U(MBZ.I(271701)), new KeyValuePair<String, String>[] { });
				listItemControllerDpi.Widget = MBZ.I(271701);
				listItemControllerDpi.IsClientOnly = false;
			}
		}

		public static void PreInitializeWidget(DPI applicationItem)
		{
			AddDefaultWebAlbumListParametersIfNeccessary(applicationItem);
			AddSpotifyListAlbumItemControllerIfNeccessary(applicationItem);

			DPI widgetTemplate = RUI.I(applicationItem, MBZ.I(17423), TemplateResources.SpotifyAlbumListItem);
			RUI.I(widgetTemplate, MBZ.I(251654), NZ.O[MBZ.I(271734)]);
		}
	}
}
