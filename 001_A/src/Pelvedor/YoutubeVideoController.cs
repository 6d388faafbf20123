/*
 * Prepares YouTube video widgets before they start by reading the item's source link and rewriting
 * the item and its children into inputs and data providers. ConfigureWidget acts only for one
 * widget id. ConfigureFromSourceLink then runs three separate checks, for a playlist or channel
 * path, a watch link and a share link, and a link can match more than one. Each Add...Input method
 * creates an input from a definition file and creates and configures a matching child only when
 * none exists. Each Use... method sets the item's data-update settings, widget id, widget name and
 * controller type.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
    [PNU(AllMembers = true)]
    sealed class YoutubeVideoController : XGU
    {
        public YoutubeVideoController()
        {
        }

        public YoutubeVideoController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected static void ConfigureWidget(ApplicationItem item)
        {
            // Any other widget id leaves the item unchanged.
            if (String.Equals(item.WidgetId, "T1C9r1zfRbAysd", StringComparison.OrdinalIgnoreCase))
            {
                ConfigureFromSourceLink(item);
            }
        }

        static void ConfigureFromSourceLink(ApplicationItem item)
        {
            Boolean multipleItems = ZRI.T(item["multipleItems"]);
            // A missing link becomes an empty string, which matches none of the checks below.
            String sourceLink = ZRI.amv(item["videoSourceLink"]) ?? String.Empty;
            
            if (sourceLink.Contains("playlist") || sourceLink.Contains("channels"))
            {
                // The Uri constructor throws for a link that is not an absolute URI, and Segments
                // keeps each segment's trailing '/', which the Trim calls below remove.
                String[] segments = new Uri(sourceLink).Segments;
                String playlistId = String.Empty;

                // When the link contains both markers, the "playlist" segment wins.
                if (sourceLink.Contains("playlist"))
                {
                    playlistId = segments[SDI.N(segments, "playlist", StringComparison.OrdinalIgnoreCase) + 1].Trim(new Char[] { '/' });
                }
                else
                {
                    playlistId = segments[SDI.N(segments, "channels", StringComparison.OrdinalIgnoreCase) + 1].Trim(new Char[] { '/' });
                }

                Boolean isCustomPlaylist = false;

                // Ids that start with neither "UU" nor "UC" are treated as custom playlists. Only
                // "UU" and "UC" ids take the playlist-items path below.
                if (!playlistId.StartsWith("UU") && !playlistId.StartsWith("UC"))
                {
                    isCustomPlaylist = true;
                }

                // Stored on the item so the inputs created below can read the id back from it.
                item["playlistlink"] = playlistId;

                // Four outcomes: multiple items with a custom playlist use a merged link input;
                // multiple items otherwise use the playlist input with merged videos; a single
                // custom playlist uses a link input; a single UU or UC id uses playlist items of
                // the uploads list.
                if (multipleItems)
                {
                    if (isCustomPlaylist)
                    {
                        // The first parameter matching IsLinkParameter is removed, so only
                        // playlistlink1 carries the playlist id on this input.
                        ONI input = AddMergedPlaylistLinkInput(item);

                        var parameter = input.BV.FirstOrDefault(IsLinkParameter);

                        if (parameter != null)
                        {
                            input.BV.Remove(parameter);
                        }

                        input.SetParameterValue("playlistlink1", item["playlistlink"] ?? String.Empty);

                        UsePlaylistData(item);
                    }
                    else
                    {
                        AddPlaylistInput(item, "Widgets/Videos/Definitions/YoutubePlaylistInput.xml");
                        UseMergedVideosData(item);
                    }
                }
                else if (isCustomPlaylist)
                {
                    ONI input = AddPlaylistLinkInput(item);

                    var parameter = input.BV.FirstOrDefault(IsChannelLinkParameter);

                    if (parameter != null)
                    {
                        input.BV.Remove(parameter);
                    }

                    input.SetParameterValue("playlistlink1", item["playlistlink"] ?? String.Empty);

                    UsePlaylistData(item);
                }
                else
                {
                    // This branch is reached only for ids starting with "UU" or "UC", so the id has
                    // at least two characters. Swapping the first two for "UU" gives the uploads
                    // playlist, e.g. "UCxyz" becomes "UUxyz" and "UUxyz" stays "UUxyz".
                    String uploadsPlaylistId = String.Concat("UU", item["playlistlink"].Remove(0, 2));

                    ONI input = AddPlaylistItemsInput(item, "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml");
                    // The derived uploads id, not the id stored on the item, is passed as
                    // playlistlink2.
                    input.BV("playlistlink2", uploadsPlaylistId, true);

                    UsePlaylistItemsData(item);
                }
            }
            
            // These checks are not exclusive: a link matching several runs each matching block in
            // turn, and the last Use... call made sets the widget fields.
            if (sourceLink.Contains("watch?v"))
            {
                String[] segments = new Uri(sourceLink).Segments;
                // The segment after the one SDI.N finds for "watch" is taken as the video id and
                // stored as videolink.
                String videoId = segments[SDI.N(segments, "watch", StringComparison.OrdinalIgnoreCase) + 1].Trim(new Char[] { '/' });
                String videoLink = videoId;

                item["videolink"] = videoLink;

                ONI input = AddPlaylistItemsInput(item, "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml");
                input.BV("playlistlink2", item["videolink"] ?? String.Empty, true);

                UsePlaylistItemsData(item);
            }
            
            if (sourceLink.Contains("youtu.be"))
            {
                String[] segments = new Uri(sourceLink).Segments;
                // The segment after the one found for "youtu.be" is stored as sharelink and set on
                // the share input.
                String shareId = segments[SDI.N(segments, "youtu.be", StringComparison.OrdinalIgnoreCase) + 1].Trim(new Char[] { '/' });
                String shareLink = shareId;

                item["sharelink"] = shareLink;

                AddShareLinkInput(item);
                UseChannelData(item);
            }
        }

        /// <summary>
        /// Sets the playlistlink parameter from the item; when the item has no content-widget
        /// child, one is created, copies the parent's value under the WEB.U(104381) key and is set
        /// up for playlist items. A null input is reported through ZWI.IU and nothing else changes.
        /// </summary>
        private static void AddPlaylistInput(ApplicationItem item, String definitionPath = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
        {
            ONI input = ONI.FromDefinitionForApplicationItem(item, item.Caption, "playlistlink1", definitionPath, "paging.nextPageToken", ZRI.ams("playlistlink"), IL.DataProviderMethod.GET);
            if (input == null)
            {
                ZWI.IU(WEB.U(578374), new Object[0]);
                return;
            }

            input.SetParameterValue("playlistlink", item["playlistlink"] ?? String.Empty);

            ApplicationItem child = item.Children.FirstOrDefault(IsContentWidget);
            if (child == null)
            {
                child = item.CreateChild(item.Caption, typeof(XGU), new KeyValuePair<String, String>[0]);
                EDI.U(child, WEB.U(104381), item[WEB.U(104381)]);
                AddPlaylistItemsInput(child, "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml");
                UsePlaylistItemsData(child);
            }
        }

        /// <summary>
        /// dataTemplate is set before the input is created, so it stays set even when creation
        /// fails and null is returned. A data-provider child is added only when none exists, so
        /// repeated calls reuse the first one.
        /// </summary>
        static ONI AddPlaylistItemsInput(ApplicationItem item, String definitionPath = "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml")
        {
            item["dataTemplate"] = "Template_Video_Youtube";
            ONI input = ONI.FromDefinitionForApplicationItem(item, item.Caption, "playlistlink2", definitionPath, "items.snippet.resourceId.videoId,items", ZRI.ams("Playlist Items"), IL.DataProviderMethod.GET);
            if (input == null)
            {
                ZWI.IU(WEB.U(578856), new Object[0]);
                return null;
            }

            ApplicationItem child = item.Children.FirstOrDefault(IsDataProviderWidget);
            if (child == null)
            {
                child = item.CreateChild(item.Caption, typeof(SOU), new KeyValuePair<String, String>[0]);
                EDI.U(child, WEB.U(104381), item[WEB.U(104381)]);
                UsePlaylistItemsProvider(child);
            }

            return input;
        }

        /// <summary>
        /// Same shape as AddMergedPlaylistLinkInput, except the new child is given a playlist-items
        /// input and data. IsPlaylistContentWidget matches the same widget id as IsContentWidget,
        /// so any existing content child stops creation.
        /// </summary>
        static ONI AddPlaylistLinkInput(ApplicationItem item)
        {
            ONI input = ONI.FromDefinitionForApplicationItem(item, item.Caption, "playlistlink1", "Widgets/Videos/Definitions/YoutubeInput.xml", "paging.nextPageToken", ZRI.ams("playlistlink"), IL.DataProviderMethod.GET);
            if (input == null)
            {
                ZWI.IU(WEB.U(579337), new Object[0]);
                return null;
            }

            ApplicationItem child = item.Children.FirstOrDefault(IsPlaylistContentWidget);
            if (child == null)
            {
                child = item.CreateChild(item.Caption, typeof(XGU), new KeyValuePair<String, String>[0]);
                EDI.U(child, WEB.U(104381), item[WEB.U(104381)]);
                AddPlaylistItemsInput(child, WEB.U(579434));
                UsePlaylistItemsData(child);
            }

            return input;
        }

        /// <summary>
        /// The new child receives a playlist input and merged-video settings; AddPlaylistInput may
        /// add a content child beneath it, so the tree can nest two levels.
        /// </summary>
        static ONI AddMergedPlaylistLinkInput(ApplicationItem item)
        {
            ONI input = ONI.FromDefinitionForApplicationItem(item, item.Caption, "playlistlink1", "Widgets/Videos/Definitions/YoutubeInput.xml", "paging.nextPageToken", ZRI.ams("playlistlink"), IL.DataProviderMethod.GET);
            if (input == null)
            {
                ZWI.IU(WEB.U(579337), new Object[0]);
                return null;
            }

            ApplicationItem child = item.Children.FirstOrDefault(IsMergedContentWidget);
            if (child == null)
            {
                child = item.CreateChild(item.Caption, typeof(XGU), new KeyValuePair<String, String>[0]);
                EDI.U(child, WEB.U(104381), item[WEB.U(104381)]);
                AddPlaylistInput(child, WEB.U(579568));
                UseMergedVideosData(child);
            }

            return input;
        }

        static void AddShareLinkInput(ApplicationItem item)
        {
            ONI input = ONI.FromDefinitionForApplicationItem(item, item.Caption, "findvideoslink", "Widgets/Videos/Definitions/YoutubeChannelInput.xml", "paging.nextPageToken", ZRI.ams("findVideosLink"), IL.DataProviderMethod.GET);
            if (input == null)
            {
                ZWI.IU(WEB.U(580049), new Object[0]);
                return;
            }

            // Sets the parameter named by WEB.U(106637), the same name that IsLinkParameter and
            // IsChannelLinkParameter match.
            input.SetParameterValue(WEB.U(106637), item["sharelink"] ?? String.Empty);

            ApplicationItem child = item.Children.FirstOrDefault(IsShareDataProviderWidget);
            if (child == null)
            {
                child = item.CreateChild(item.Caption, typeof(SOU), new KeyValuePair<String, String>[0]);
                EDI.U(child, WEB.U(104381), item[WEB.U(104381)]);
                UseChannelProvider(child);
            }
        }

        /// <summary>
        /// The content-widget Use... methods differ only in the dataUpdateUrl definition; each sets
        /// the widget id that the content predicates below look for, with XGU as the controller.
        /// </summary>
        static void UseMergedVideosData(ApplicationItem item)
        {
            item["dataUpdateMethod"] = "Get";
            item["dataUpdateUrl"] = DRI.amm("Widgets/Videos/Definitions/YoutubeMergeVideosData.xml");
            item.WidgetId = "0E965DEA-3726-4073-BD02-5594090CB7D1";
            item.Widget = "CMSContentWidget";
            item.IsClientOnly = false;
            item.ControllerType = typeof(XGU);
        }

        static void UsePlaylistItemsData(ApplicationItem item)
        {
            item["dataUpdateMethod"] = "Get";
            item["dataUpdateUrl"] = DRI.amm("Widgets/Videos/Definitions/YoutubeVideosInput.xml");
            item.WidgetId = "0E965DEA-3726-4073-BD02-5594090CB7D1";
            item.Widget = "CMSContentWidget";
            item.IsClientOnly = false;
            item.ControllerType = typeof(XGU);
        }

        /// <summary>
        /// Provider setup: sets the widget id matched by IsDataProviderWidget and
        /// IsShareDataProviderWidget, attaches a channel data-provider definition through EDI.U and
        /// switches the controller to SOU.
        /// </summary>
        static void UsePlaylistItemsProvider(ApplicationItem item)
        {
            item["dataProvider"] = DRI.amm("Node(String.Empty)");
            item.WidgetId = "aac162e8-0465-4526-a47d-663ed5c28596";
            item.Widget = "WebServiceHttpDataProvider";
            item.IsClientOnly = false;
            ApplicationItem provider = EDI.U(item, "AttachVideosInput", "Widgets/Videos/Definitions/YoutubeChannelDataProvider.xml");
            item.ControllerType = typeof(SOU);
        }

        static void UsePlaylistData(ApplicationItem item)
        {
            item["dataUpdateMethod"] = "Get";
            item["dataUpdateUrl"] = DRI.amm("Widgets/Videos/Definitions/YoutubePlaylistDataProvider.xml");
            item.WidgetId = "0E965DEA-3726-4073-BD02-5594090CB7D1";
            item.Widget = "CMSContentWidget";
            item.IsClientOnly = false;
            item.ControllerType = typeof(XGU);
        }

        static void UseChannelData(ApplicationItem item)
        {
            // Only the channel setup also turns off embedded content.
            item["allowEmbeddedContent"] = false.ToString();
            item["dataUpdateMethod"] = "Get";
            item["dataUpdateUrl"] = DRI.amm("Widgets/Videos/Definitions/YoutubeChannelInput.xml");
            item.WidgetId = "0E965DEA-3726-4073-BD02-5594090CB7D1";
            item.Widget = "CMSContentWidget";
            item.IsClientOnly = false;
            item.ControllerType = typeof(XGU);
        }

        /// <summary>
        /// Same settings as UsePlaylistItemsProvider with IsClientOnly assigned after the EDI.U
        /// call.
        /// </summary>
        static void UseChannelProvider(ApplicationItem item)
        {
            item["dataProvider"] = DRI.amm("Node(String.Empty)");
            item.WidgetId = "aac162e8-0465-4526-a47d-663ed5c28596";
            item.Widget = "WebServiceHttpDataProvider";
            ApplicationItem provider = EDI.U(item, "AttachVideosInput", "Widgets/Videos/Definitions/YoutubeChannelDataProvider.xml");
            item.IsClientOnly = false;
            item.ControllerType = typeof(SOU);
        }

        /// <summary>
        /// Entry point; all configuration goes through ConfigureWidget's widget-id check.
        /// </summary>
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            ConfigureWidget(applicationItem);
        }
        /// <summary>
        /// Both link predicates compare against the same WEB.U(106637) name.
        /// </summary>
        static Boolean IsLinkParameter(WSInputParameter parameter)
        {
            return parameter.Name == WEB.U(106637);
        }

        static Boolean IsChannelLinkParameter(WSInputParameter parameter)
        {
            return parameter.Name == WEB.U(106637);
        }

        /// <summary>
        /// The three content predicates share one widget id, and the two provider predicates share
        /// another.
        /// </summary>
        static Boolean IsContentWidget(ApplicationItem item)
        {
            return String.Equals(item.WidgetId, "0E965DEA-3726-4073-BD02-5594090CB7D1", StringComparison.OrdinalIgnoreCase);
        }
        static Boolean IsDataProviderWidget(ApplicationItem item)
        {
            return String.Equals(item.WidgetId, "aac162e8-0465-4526-a47d-663ed5c28596", StringComparison.OrdinalIgnoreCase);
        }
        static Boolean IsPlaylistContentWidget(ApplicationItem item)
        {
            return String.Equals(item.WidgetId, "0E965DEA-3726-4073-BD02-5594090CB7D1", StringComparison.OrdinalIgnoreCase);
        }
        static Boolean IsMergedContentWidget(ApplicationItem item)
        {
            return String.Equals(item.WidgetId, "0E965DEA-3726-4073-BD02-5594090CB7D1", StringComparison.OrdinalIgnoreCase);
        }
        static Boolean IsShareDataProviderWidget(ApplicationItem item)
        {
            return String.Equals(item.WidgetId, "aac162e8-0465-4526-a47d-663ed5c28596", StringComparison.OrdinalIgnoreCase);
        }
    }
}
