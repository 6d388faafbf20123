/*
 * Sets up Spotify album widgets and their track-list children. When an album item is prepared, a
 * webservice keyed by the item's id URL is created if missing, carrying the item's ArtistId. A
 * single SpotifyTrackList child is added, and album templates are set. When that child is
 * prepared, it sets its track templates, click script and widget. It then looks up a service
 * through the parent's id URL and reuses it by storing its id and a fixed track guid, creating a
 * new service only when none matches. The child relies on applicationItem.Parent, so it works only
 * on an item that has a parent.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Controllers;
using Pelvedor.Resources;
using Utility;

using Runtime;
using Properties;
using Data;
using CMSListContent = Pelvedor.CMSListContent;
using Construction;
using Integration.ApplicationDatabase;
using FrameworkElement = Properties.FrameworkElement;

namespace Widgets.Spotify
{
    [Controls ( "Spotify" )]
    sealed class SpotifyController : DatabaseController
    {
        /// <summary>
        /// The value under this key is copied into the webservice parameter of the same name.
        /// </summary>
        internal const string PROPERTY_ARTISTID = "ArtistId";

        #region Constructors

        public SpotifyController ()
        {
        }

        public SpotifyController ( IntPtr handle, Android.Runtime.JniHandleOwnership transfer )
            : base ( handle, transfer )
        {
        }

        #endregion

        private static void AddWebserviceData(ApplicationItem applicationItem)
        {
            Diagnostics.Trace.Assert(Diagnostics.TraceCategory.Trace6, applicationItem);

            string url = string.Format(Constants.URL_CMSDATASOURCE, applicationItem.Id);
            // ArtistId is set only when the service is created, so an existing service keeps the
            // artist it had.
            if (App.Current.Resources.Webservices.FirstOrDefault(i => i.Url.StartWithIgnoreCase(url)) == null)
            {
                Pelvedor.Webservice ws = Pelvedor.Webservice.Create ( applicationItem, url, "Spotify Webservice", ClientResources.SpotifyWebserviceDescription, ClientResources.SpotifyWebserviceRequestMessage, new Guid("972c102e-fbd6-e111-be16-00155d130a1e"), DataProviderMethod.GET);

                ws.SetParameterValue(PROPERTY_ARTISTID, applicationItem[PROPERTY_ARTISTID]);
            }
        }

        /// <summary>
        /// A child is added only when no existing child's ControllerType equals
        /// SpotifyTrackListController, so repeated calls add at most one.
        /// </summary>
        private static void AddChild ( ApplicationItem applicationItem )
        {
            // Add a placeholder item.
            //
            if ( applicationItem.Children.FirstOrDefault ( i => i.ControllerType == typeof ( SpotifyTrackListController ) ) == null )
            {
                // The child gets an empty name, the SpotifyTrackList controller type and the SpotifyList widget.
                ApplicationItem ai = applicationItem.CreateChild ( string.Empty, TypeController.Create ( "SpotifyTrackList" ) );
                // SpotifyTrackListController.PreInitializeWidget assigns this same widget name.
                ai.Widget = "SpotifyList";
                ai.IsClientOnly = false;
            }
        }

        #region WidgetController members

        public static void PreInitializeWidget ( ApplicationItem applicationItem )
        {
            // The webservice and the child are set up before the item's own template and
            // converter.
            AddWebserviceData ( applicationItem );
            AddChild ( applicationItem );

            applicationItem.SetPropertyValue ( "ItemTemplate", TemplateResources.SpotifyAlbumListItem );
            applicationItem.SetPropertyValue ( "DatasourceConverter", ObjectTypes.Instance [ObjectType.Spotify.ToString ()] );
        }

        #endregion
    }

    [Controls ( "SpotifyTrackList" )]
    sealed class SpotifyTrackListController : DatabaseController
    {
        internal const string PROPERTY_ALBUMID = "AlbumId";

        #region Constructors

        public SpotifyTrackListController ()
        {
        }

        public SpotifyTrackListController ( IntPtr handle, Android.Runtime.JniHandleOwnership transfer )
            : base ( handle, transfer )
        {
        }

        #endregion

        /// <summary>
        /// The URL uses Parent.Id, so it is the same URL the parent's SpotifyController builds, and
        /// a null Parent throws here. When the parent's service exists, the item points at it
        /// through DatasourceId and DatasourceGuid. Otherwise a new service is created with the
        /// track guid, and those two properties are not set.
        /// </summary>
        private static void AddWebserviceData ( ApplicationItem applicationItem )
        {
            Diagnostics.Trace.Assert(Diagnostics.TraceCategory.Trace6, applicationItem);

            var url = string.Format(Constants.URL_CMSDATASOURCE, applicationItem.Parent.Id);
            var guid = new Guid("bf52faa9-c6d6-42f2-b547-8fc2097b2490");

            var ws = App.Current.Resources.Webservices.FirstOrDefault(i => i.Url.StartWithIgnoreCase(url));
            if (ws == null)
            {
                ws = Pelvedor.Webservice.Create ( applicationItem, url, "SpotifyTracks", ClientResources.SpotifyTrackListDescription, ClientResources.SpotifyTrackListRequestMessage, guid, DataProviderMethod.GET);
            }
            else
            {
                applicationItem.SetPropertyValue ( "DatasourceId", ws.Id );
                applicationItem.SetPropertyValue ( "DatasourceGuid", guid );
            }
        }

        #region WidgetController members

        public static void PreInitializeWidget ( ApplicationItem applicationItem )
        {
            applicationItem.SetPropertyValue ( "ItemTemplate", TemplateResources.SpotifyTrackListItem );
            // The header reuses the album list item template, while each row uses the track
            // template.
            applicationItem.SetPropertyValue ( "DatasourceHeaderTemplate", TemplateResources.SpotifyAlbumListItem );
            applicationItem.SetPropertyValue ( "DatasourceConverter", ObjectTypes.Instance [ObjectType.Spotify.ToString ()] );
            applicationItem.SetPropertyValue ( "Title", "Select dott." );
            applicationItem.SetPropertyValue ( "Content", "Track Template" );

            AddWebserviceData ( applicationItem );
            // The script and widget are set after the datasource setup and overwrite any earlier
            // values.
            applicationItem.Script = "Universal.Display.trackClick();";
            applicationItem.Widget = "SpotifyList";
        }

        #endregion
    }
}
