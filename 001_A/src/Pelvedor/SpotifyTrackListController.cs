/*
 * Shows the tracks of an album as a child item of the album list. PreInitializeWidget sets the
 * item and header templates and further template values, makes sure the web service entry exists,
 * and then sets the script and widget.
 */
using A;
using Pelvedor.Resources;
using System;

namespace Pelvedor
{
	/// <summary>
	/// Shows the tracks of a Spotify album.
	/// </summary>
	[GK("SpotifyTrackList")]
	internal sealed class SpotifyTrackListController : KTK
	{
		internal const string AlbumId = "AlbumId";

		public SpotifyTrackListController()
		{

		}

		/// <summary>
		/// Required for Android
		/// </summary>
		public SpotifyTrackListController(IntPtr x, global::Android.Runtime.JniHandleOwnership y)
			: base(x, y)
		{

		}

		static void AddDefaultWebAlbumListParametersIfNeccessary(DPI applicationItem)
		{
			BHI.Q(MBZ.I(107314), applicationItem);
			// The entry name is built from the parent's Id, so the item must have a Parent, and
			// track items under the same parent look up the same entry.
			String key = String.Format(MBZ.I(271793), applicationItem.Parent.Id);
			Guid securityDescriptor = new Guid(MBZ.I(271868));
			OEK webserviceInfo = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(key, StringComparison.OrdinalIgnoreCase);
			if (webserviceInfo == null)
			{
				webserviceInfo = OEK.XE(applicationItem, key, MBZ.I(271941), TAI.ane(MBZ.I(272042)), TAI.ane(MBZ.I(272161)), securityDescriptor, PB.DataProviderMethod.GET);
			}
			else
			{
				// When the entry already exists, the item instead stores a reference to its XE
				// value together with the same Guid used for creation.
				RUI.I(RUI.I(applicationItem, MBZ.I(199466), webserviceInfo.XE), MBZ.I(199495), securityDescriptor);
			}
		}

		public static void PreInitializeWidget(DPI applicationItem)
		{
			DPI widgetTemplate = RUI.I(applicationItem, MBZ.I(17423), TemplateResources.SpotifyTrackListItem);
			// The chained calls set four values on the template in order: the header template, the
			// empty text and two further settings.
			RUI.I(RUI.I(RUI.I(RUI.I(widgetTemplate, MBZ.I(252206), TemplateResources.SpotifyAlbumListItem), MBZ.I(251654), NZ.O[MBZ.I(272282)]),
				MBZ.I(252815), MBZ.I(272331)), MBZ.I(67861), MBZ.I(272354));

			AddDefaultWebAlbumListParametersIfNeccessary(applicationItem);
			applicationItem.Script = MBZ.I(272387);
			applicationItem.Widget = MBZ.I(271701);
		}
	}
}
