/*
 * Configures a music widget from its datasource property before it is shown. For the PelveDor and
 * SoundCloud sources, PreInitializeWidget sets the list template, empty text and selection script;
 * for MediaRss it swaps the controller type, and any other value leaves the item as it is. For
 * SoundCloud, SetupSoundCloudDataSource turns the user setting into a SoundCloud URL. It then
 * creates a resolve webservice once per item id, with either playlist or track definitions.
 */
using System;
using System.Linq;
using System.Reflection;
using Pelvedor.DataModel;
using MitaDex;

namespace Pelvedor.Widgets.Music
{
    partial class MusicController
    {
        #region PelveDor Methods

        /// <summary>
        /// Setup the SoundCloud DataSource
        /// </summary>
        private static void SetupSoundCloudDataSource(ApplicationItem applicationItem)
        {
            Arg.NotNull("applicationItem", applicationItem);

            string userUrl = string.Empty;
            string value = (applicationItem["user"] ?? string.Empty);
            if (Validation.TryParseUrl(value, out userUrl))
            {
                if (!userUrl.EndsWith("tracks") && !userUrl.Contains("/sets/"))
                {
                    userUrl += "/tracks";
                }
            }
            else
            {
                userUrl = string.Format("http://soundcloud.com/{0}/tracks", value);
            }

            string webserviceName = string.Format("{0}_GeneratedWebService", applicationItem.Id);
            var webservice = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(webserviceName, StringComparison.OrdinalIgnoreCase);
            // A /sets/ URL resolves a playlist and everything else resolves a user's tracks; the
            // two branches differ only in their definitions and table id.
            if (userUrl.Contains("/sets/"))
            {
                // The URL is fixed when the service is first made, so a reused service keeps its
                // old URL even if the user setting has changed.
                if(webservice == null)
                {
                    webservice = Pelvedor.DataModel.AMWebservice.FromDefinitionForApplicationItem(
                    applicationItem,
                    applicationItem.Id + "_GeneratedWebService",
                        string.Format("http://api.soundcloud.com/resolve.json?url={0}", userUrl),
                    FileManager.ReadResourceAsString("Widgets/Music/Definitions/SCInputPlaylist.xml"),
                    FileManager.ReadResourceAsString("Widgets/Music/Definitions/SCOutputPlaylist.xml"),
                    new Guid("940b916b-2fd0-4d32-b7cc-0a52e892e199"),
                    Environment.DataProviderMethod.GET);
                }
            }
            else
            {
                // get the stream for the user!!
                if (webservice == null)
                {
                    webservice = Pelvedor.DataModel.AMWebservice.FromDefinitionForApplicationItem(
                        applicationItem,
                        applicationItem.Id + "_GeneratedWebService",
                        string.Format("http://api.soundcloud.com/resolve.json?url={0}", userUrl),
                    FileManager.ReadResourceAsString("Widgets/Music/Definitions/SCInput.xml"),
                    FileManager.ReadResourceAsString("Widgets/Music/Definitions/SCOutput.xml"),
                    new Guid("7069ede7-89b7-4493-b22d-811076c50859"),
                    Environment.DataProviderMethod.GET);
                }

                // Username is set on every call in the tracks branch, whether the service is new
                // or reused; the playlist branch sets no parameter.
                webservice.SetValueForInputParameter("Username", value);
            }
        }

        [Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // The stored value goes through DBInt and is cast to the enum, so the integer must
            // match a MusicDataSource value.
            var dataSource = (Environment.MusicDataSource)(applicationItem[DataSourceProperty].DBInt());
            if(dataSource == Environment.MusicDataSource.PelveDor)
            {
                applicationItem[ItemTemplateProperty] = Pelvedor.Resources.TemplateResources.PelveDorCMSMusicListItem;
                applicationItem[EmptyViewTextProperty] = System.L.S["There are no tracks"];
                applicationItem.Script = "screen.selectItem => app.playtracklist(screen.datalist, \"url\", \"name\", \"tracknumber\", \"imageid\", \"\", screen.selecteditem)";
            }
            else if (dataSource == Environment.MusicDataSource.SoundCloud)
            {
                applicationItem[ItemTemplateProperty] = Pelvedor.Resources.TemplateResources.SoundCloudListItem;
                applicationItem[EmptyViewTextProperty] = System.L.S["There are no tracks"];
                applicationItem.Script = "screen.selectItem => app.playtracklist(screen.datalist, screen.selectedItem, \"title\", \"stream_url\", \"?client_id=YOUR_SOUNDCLOUD_CLIENT_ID\", \"artwork_url\")";
                SetupSoundCloudDataSource(applicationItem);
            }
            else if(dataSource == Environment.MusicDataSource.MediaRss)
            {
                // MediaRss gets a different controller, looked up under the Muziek widget with the
                // source as its integer.
                applicationItem.ControllerType = Widget.FindView("Muziek", (int)dataSource);
            }
        }
        #endregion
    }
}
