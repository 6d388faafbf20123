/*
 * Sets up two Spotify list widgets: an artist's albums and the tracks of a chosen album.
 * AlbumListController.PreInitializeWidget creates the albums webservice for the item, makes sure a
 * SpotifyTrackList child exists, and then sets its templates.
 * TrackListController.PreInitializeWidget sets templates grouped by disc and sorted by track
 * number. It then creates or reuses a tracks webservice named after the parent album list, and
 * feeds it the AlbumId of the active list item.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using MitaDex;
using NineOldAndroids.Animation;

namespace Pelvedor.Widgets.Spotify
{
    [Widget("Spotify")]
	class AlbumListController : DLController
    {
        #region Construction

        public AlbumListController() { }

        public AlbumListController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        #endregion

        #region Properties

        internal const string ArtistIdProperty = "ArtistId";
        #endregion  

        #region PelveDor Methods

        private static void SetupSpotifyAlbumWebService(ApplicationItem applicationItem)
        {
            Arg.NotNull("applicationItem", applicationItem);

            // The service is made only when none with this name exists, ignoring case.
            string webserviceName = string.Format("{0}_GeneratedWebService", applicationItem.Id);

            if (AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(webserviceName, StringComparison.OrdinalIgnoreCase) == null)
            {
                AMWebservice webservice = AMWebservice.FromDefinitionForApplicationItem(
                    applicationItem,
                    webserviceName,
                    "https://api.spotify.com/v1/artists/{ArtistId}/albums",
                    FileManager.ReadResourceAsString("Widgets/Spotify/Definitions/SpotifyAlbumInputDefinition.xml"),
                    FileManager.ReadResourceAsString("Widgets/Spotify/Definitions/SpotifyAlbumOutputDefinition.xml"),
                    new Guid("5D9936AF-02BA-46F4-B376-BB203A2AD20C"),
                    Environment.DataProviderMethod.GET);

                // ArtistId is set only on creation, so changing the artist later does not reach an
                // existing service.
                webservice.SetParameterValue(ArtistIdProperty, applicationItem[ArtistIdProperty]);
            }
        }

        private static void SetupChildApplicationItems(ApplicationItem applicationItem)
        {
            // The child is recognised by its controller type. The new one is created from the
            // SpotifyTrackList view, so a later call skips creation only if that view resolves to
            // TrackListController.
            ApplicationItem trackListChild = applicationItem.Children.FirstOrDefault(child => child.ControllerType == typeof(TrackListController));
            if (trackListChild == null)
            {
                ApplicationItem newTrackListChild = applicationItem.CreateChild(string.Empty, Widget.FindView("SpotifyTrackList"));
                newTrackListChild.Widget = "SpotifyTrackList";
                newTrackListChild.IsClientOnly = false;
            }
        }

        [Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            SetupSpotifyAlbumWebService(applicationItem);
            SetupChildApplicationItems(applicationItem);
            
            applicationItem.AddProperty(ItemTemplateProperty, Pelvedor.Resources.TemplateResources.SpotifyAlbumListItem)
                .AddProperty(EmptyViewTextProperty, System.L.S["There are no albums available"]);
        }

        #endregion
    }

    [Widget("SpotifyTrackList")]
    class TrackListController : DLController
    {
        #region Construction

        public TrackListController() { }

        public TrackListController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        #endregion

        #region Properties

        internal const string AlbumIdProperty = "AlbumId";
        #endregion

        #region PelveDor Methods

        private static void SetupSpotifyTrackWebService(ApplicationItem applicationItem)
        {
            Arg.NotNull("applicationItem", applicationItem);

            // The name uses the parent's id, so the track list needs a parent album list item; a
            // null Parent throws here.
            var webserviceName = string.Format("{0}_GeneratedWebService_SpotifyTracks", applicationItem.Parent.Id);

            Guid dataProviderTableId = new Guid("c785b128-8bb7-4a93-abed-2f85524a671f");
            AMWebservice webservice = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(webserviceName, StringComparison.OrdinalIgnoreCase);
            if (webservice == null)
            {
                webservice = AMWebservice.FromDefinitionForApplicationItem(
                    applicationItem,
                    webserviceName,
                    "https://api.spotify.com/v1/albums/{AlbumId}/tracks",
                    FileManager.ReadResourceAsString("Widgets/Spotify/Definitions/SpotifyTrackInputDefinition.xml"),
                    FileManager.ReadResourceAsString("Widgets/Spotify/Definitions/SpotifyTrackOutputDefinition.xml"),
                    dataProviderTableId,
                    Environment.DataProviderMethod.GET);
            }
            else
            {
                // When the service already exists, this item is pointed at it with the same table
                // id that the creation path uses.
                applicationItem.AddProperty("DataProviderId", webservice.Id)
                    .AddProperty("DataProviderTableId", dataProviderTableId);
            }        
            // This is set on every call from the active list content item, so the tracks follow
            // the album chosen last; with no active item, AlbumId is set to null.
            webservice.SetParameterValue(AlbumIdProperty, applicationItem.GetActiveCMSListContentItem()?.GetValue(AlbumIdProperty));
        }

        [Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // The album template doubles as the header, and rows are grouped by disc_number and
            // ordered by track_number ascending.
            applicationItem.AddProperty(ItemTemplateProperty, Pelvedor.Resources.TemplateResources.SpotifyTrackListItem)
                .AddProperty(HeaderTemplateProperty, Pelvedor.Resources.TemplateResources.SpotifyAlbumListItem)
                .AddProperty(EmptyViewTextProperty, System.L.S["This album has no tracks"])
                .AddProperty(HeaderFieldProperty, "disc_number")
                .AddProperty(SortFieldsProperty, "track_number ASC");

            SetupSpotifyTrackWebService(applicationItem);

            applicationItem.Script = "screen.selectitem => app.playmusic(screen.selecteditem.name, screen.selecteditem.preview_url)";
            // This Widget name matches the one the album list gives the child it creates.
            applicationItem.Widget = "SpotifyTrackList";
        }

        #endregion
    }
}
