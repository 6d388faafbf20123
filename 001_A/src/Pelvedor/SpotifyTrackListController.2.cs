/*
 * Registers the SpotifyTrackList widget controller and prepares its application item before the
 * widget starts. PreInitializeWidget first applies a chain of settings through nested EDI.U calls.
 * It then looks up or creates an album-id input whose name is scoped to the item's parent. Last,
 * it assigns the script and widget name. Items under the same parent resolve to the same input
 * name.
 */
using System;

namespace Pelvedor
{
    [UCU("SpotifyTrackList")]
    sealed class SpotifyTrackListController : XGU
    {
        internal const string AlbumIdKey = "AlbumId";

        public SpotifyTrackListController()
        {
        }

        public SpotifyTrackListController(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        static void RegisterAlbumInput(ApplicationItem applicationItem)
        {
            BHI.N("PreInitializeWidget", applicationItem);

            // A parent id P gives "P/Spotify/AlbumId"; the lookup below matches that name ignoring
            // case.
            string inputName = string.Format("{0}/Spotify/AlbumId", applicationItem.Parent.Id);

            Guid inputId = new Guid("28F41E4B-AC83-47E0-B9A4-2BFED5A14B8C");

            ONI input = AJI.JJI.H.XU.BV(inputName, StringComparison.OrdinalIgnoreCase);

            // With no existing input, one is created from the definition with the fixed inputId
            // and the method returns early, so the EDI.U step below runs only for an input that
            // already existed.
            if (input == null)
            {
                input = ONI.FromDefinitionForApplicationItem(applicationItem, inputName, "AlbumId", DRI.amm("Spotify/Input/AlbumId.xml"), DRI.amm("PelvedorSpotify/album"), inputId, IL.DataProviderMethod.GET);
                return;
            }

            ApplicationItem item = EDI.U(EDI.U(applicationItem, WEB.U(157755), input.BV), WEB.U(162342), inputId);
        }

        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            ApplicationItem item = EDI.U(
                EDI.U(
                    EDI.U(
                        EDI.U(
                            EDI.U(applicationItem, "dataUpdateUrl", Resources.TemplateResources.SpotifyTrackListItem),
                            WEB.U(158311), Resources.TemplateResources.SpotifyAlbumListItem),
                        WEB.U(157579), HGI.R[WEB.U(575588)]),
                    WEB.U(157342), WEB.U(575637)),
                WEB.U(157711), WEB.U(575660));

            // Runs after the item's settings are applied and before the script and widget name are
            // assigned.
            RegisterAlbumInput(applicationItem);

            applicationItem.Script = "Spotify/Spotify.js";
            applicationItem.Widget = "SpotifyTrackList";
        }
    }
}
