/*
 * Turns a media widget item whose WidgetId is "3-20-0" into a tree of YouTube service inputs and
 * child widgets, picked by the markers found in its mediaURL, and also defines a voting controller
 * and a voting option data object. PreInitializeWidget calls PreInitialize, which hands the item
 * to ConfigureFromMediaUrl. That method stores the IDs it extracts on the item, calls Add*Input
 * methods that attach service inputs and create children, and calls Setup* methods that set widget
 * id, widget name, title and controller type. Static predicates, cached on first use, let each
 * Add*Input reuse an existing child instead of creating a second one.
 */
using System.Linq;

namespace A {

    /// <summary>
    /// All behaviour is static and works on the ApplicationItem passed in. The instance
    /// constructors add nothing, so the item tree is the only state apart from the cached
    /// predicates below.
    /// </summary>
    [global::IFC(AllMembers = true)] 
    internal sealed class YoutubeMediaWidgetController : global::SGC {
        /// <summary>
        /// Predicates for FirstOrDefault, each built from its Is* method on first use and then
        /// reused, because later calls find the field non-null. Two of the seven test a parameter
        /// Name and five test a child's WidgetId.
        /// </summary>
        private static global::System.Func<global::Pelvedor.DataModel.WSInputParameter,bool> playlistParameterFilter;
        
        private static global::System.Func<global::Pelvedor.DataModel.WSInputParameter,bool> channelPlaylistParameterFilter;
        
        private static global::System.Func<global::Pelvedor.ApplicationItem,bool> playlistsSelectionFilter;
        
        private static global::System.Func<global::Pelvedor.ApplicationItem,bool> playlistItemsListFilter;
        
        private static global::System.Func<global::Pelvedor.ApplicationItem,bool> channelInfoSelectionFilter;
        
        private static global::System.Func<global::Pelvedor.ApplicationItem,bool> channelPlaylistsSelectionFilter;
        
        private static global::System.Func<global::Pelvedor.ApplicationItem,bool> channelVideosListFilter;

        public YoutubeMediaWidgetController() {
        }

        /// <summary>
        /// Constructor taking a JNI handle and an ownership flag, the form Xamarin.Android uses to
        /// wrap an existing Java object. It only forwards both values to the base class.
        /// </summary>
        public YoutubeMediaWidgetController(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : 
                base(handle, transfer) {
        }

        /// <summary>
        /// Only items whose WidgetId equals "3-20-0", ignoring case, are configured, and any other
        /// item is returned unchanged. Every block of ConfigureFromMediaUrl that does work ends by
        /// setting the item's WidgetId to "4-20-1", so a second call on the same item stops at this
        /// check. An item whose URL matched no marker keeps "3-20-0" and is examined again on the
        /// next call.
        /// </summary>
        protected static void PreInitialize(
                    global::Pelvedor.ApplicationItem item) {
            if (!string.Equals(item.WidgetId, @"3-20-0", global::System.StringComparison.OrdinalIgnoreCase)) {
                return;
            }
            global::A.YoutubeMediaWidgetController.ConfigureFromMediaUrl(item);
        }
        
        /// <summary>
        /// Reads the chosen-source flag and the media URL from the item and configures the item by
        /// substring markers. The three checks below are independent ifs, not else-ifs. A URL
        /// containing both "watch?v=" and "list=" therefore runs the video block and then the list
        /// block on the same item, and the list block adds its own inputs after the first block's.
        /// </summary>
        private static void ConfigureFromMediaUrl(global::Pelvedor.ApplicationItem item) {
            bool isYoutubeChosen = ((bool)(global::A.PHB.U(item[@"isYoutubeChosen"])));
            // A null URL becomes an empty string, which contains none of the markers, so the
            // method then changes nothing.
            string mediaUrl = ((string)(global::A.PHB.amu(item[@"mediaURL"]))) ?? string.Empty;
            if (mediaUrl.Contains(@"youtu.be")
                        || mediaUrl.Contains(@"watch?v=")) {
                // An exception from the Uri constructor, thrown for a string that is not an
                // absolute URI, is not caught in this method and reaches the caller.
                string[] segments = new global::System.Uri(mediaUrl).Segments;
                string videoId = string.Empty;
                // "youtu.be" is tested first, so a URL containing both markers uses the short-link
                // marker.
                if (mediaUrl.Contains(@"youtu.be")) {
                    // Takes the segment one position after the index KDB.C returns for the marker,
                    // then trims '/', because Uri segments other than the last keep their trailing
                    // slash (for example "abc/").
                    string shortId = segments[1+((global::Pelvedor.Extensions.KDB.C(segments, @"youtu.be", global::System.StringComparison.OrdinalIgnoreCase)))].Trim(new char [] {
                                '/'});
                    videoId = shortId;
                } else {
                    string watchId = segments[1+((global::Pelvedor.Extensions.KDB.C(segments, @"watch?v", global::System.StringComparison.OrdinalIgnoreCase)))].Trim(new char [] {
                                '/'});
                    videoId = watchId;
                }
                // Any ID not starting with "PL" counts as a single video: "PLabc" gives false and
                // takes the playlist branches, while "abc123" gives true. StartsWith(string) is
                // case-sensitive, so "plabc" also counts as a single video.
                bool isSingleVideo = false;
                if (!videoId.StartsWith(@"PL")) {
                    isSingleVideo = true;
                }
                // Stored before the inputs are added, because the branches below read the ID back
                // through the item indexer.
                item[@"youtubeVideoId"] = videoId;
                // The source flag and the single-video result together choose one of four input
                // trees. In each of them the item itself ends up as a "4-20-1" selection widget.
                if (isYoutubeChosen) {
                    if (isSingleVideo) {
                        // With the flag set and a single video, the channel info input is
                        // attached, and its first YoutubePlaylistID parameter is dropped if it has
                        // one. MediaYoutubeId is then set to the video ID, while
                        // AddChannelInfoWithPlaylistsInput also builds a chain of children beneath
                        // the item.
                        global::OFB channelInfo = global::A.YoutubeMediaWidgetController.AddChannelInfoWithPlaylistsInput(item);
                        global::System.Collections.Generic.List<global::Pelvedor.DataModel.WSInputParameter> parameters = channelInfo.Parameters;
                        if (global::A.YoutubeMediaWidgetController.playlistParameterFilter == null) {
                            global::A.YoutubeMediaWidgetController.playlistParameterFilter = new global::System.Func<global::Pelvedor.DataModel.WSInputParameter,bool>(global::A.YoutubeMediaWidgetController.IsPlaylistParameter);
                        }
                        global::Pelvedor.DataModel.WSInputParameter playlistParameter = parameters.FirstOrDefault(global::A.YoutubeMediaWidgetController.playlistParameterFilter);
                        // Only the first matching parameter is removed. FirstOrDefault returns
                        // null when none matches, and then nothing is removed.
                        if (playlistParameter != null) {
                            channelInfo.Parameters.Remove(playlistParameter);
                        }
                        channelInfo.SetParameterValue(@"MediaYoutubeId", item[@"youtubeVideoId"] ?? string.Empty);
                        global::A.YoutubeMediaWidgetController.SetupSpecificVideoSelection(item);
                    } else {
                        // Playlist ID with the flag set: the singular YoutubePlaylistInput
                        // definition passed here equals the method's default.
                        global::A.YoutubeMediaWidgetController.AddPlaylistsInput(item, @"Widgets/Videos/Definitions/YoutubePlaylistInput.xml");
                        global::A.YoutubeMediaWidgetController.SetupPlaylistSelection(item);
                    }
                } else {
                    if (isSingleVideo) {
                        // Without the flag, the single-video case uses AddChannelInfoInput, whose
                        // child holds a playlist items list rather than a playlists selection. The
                        // parameter removal and the MediaYoutubeId step match the branch above.
                        global::OFB channelInfo = global::A.YoutubeMediaWidgetController.AddChannelInfoInput(item);
                        global::System.Collections.Generic.List<global::Pelvedor.DataModel.WSInputParameter> parameters = channelInfo.Parameters;
                        if (global::A.YoutubeMediaWidgetController.channelPlaylistParameterFilter == null) {
                            global::A.YoutubeMediaWidgetController.channelPlaylistParameterFilter = new global::System.Func<global::Pelvedor.DataModel.WSInputParameter,bool>(global::A.YoutubeMediaWidgetController.IsChannelPlaylistParameter);
                        }
                        global::Pelvedor.DataModel.WSInputParameter playlistParameter = parameters.FirstOrDefault(global::A.YoutubeMediaWidgetController.channelPlaylistParameterFilter);
                        if (playlistParameter != null) {
                            channelInfo.Parameters.Remove(playlistParameter);
                        }
                        channelInfo.SetParameterValue(@"MediaYoutubeId", item[@"youtubeVideoId"] ?? string.Empty);
                        global::A.YoutubeMediaWidgetController.SetupSpecificVideoSelection(item);
                    } else {
                        // The whole ID, "PL" prefix included, is the playlist ID. This branch runs
                        // only when the ID starts with "PL".
                        string playlistId = item[@"youtubeVideoId"];
                        // AddPlaylistItemsInput returns null when no input is produced, so
                        // playlistId is added only when an input exists. The item still becomes a
                        // selection widget either way.
                        global::OFB playlistItems = global::A.YoutubeMediaWidgetController.AddPlaylistItemsInput(item);
                        if (playlistItems != null) {
                            playlistItems.AddParameter(@"playlistId", ((object)(playlistId)), true);
                        }
                        global::A.YoutubeMediaWidgetController.SetupPlaylistVideoSelection(item);
                    }
                }
            }
            // The segment after the "list" marker becomes youtubeSourceId and is passed as the
            // playlistId parameter of a playlist items input.
            if (mediaUrl.Contains(@"list=")) {
                string[] listSegments = new global::System.Uri(mediaUrl).Segments;
                string listSegment = listSegments[1+((global::Pelvedor.Extensions.KDB.C(listSegments, @"list", global::System.StringComparison.OrdinalIgnoreCase)))].Trim(new char [] {
                            '/'});
                string listId = listSegment;
                item[@"youtubeSourceId"] = listId;
                global::OFB playlistItems = global::A.YoutubeMediaWidgetController.AddPlaylistItemsInput(item);
                if (playlistItems != null) {
                    playlistItems.AddParameter(@"playlistId", ((object)(item[@"youtubeSourceId"] ?? string.Empty)), true);
                }
                global::A.YoutubeMediaWidgetController.SetupPlaylistVideoSelection(item);
            }
            // A channel URL stores the segment after "channel" as youtubeSourceId, which
            // AddChannelVideosInput reads back as its channelId parameter, and then turns the item
            // into a channel video selection.
            if (mediaUrl.Contains(@"channel/")) {
                string[] channelSegments = new global::System.Uri(mediaUrl).Segments;
                string channelSegment = channelSegments[1+((global::Pelvedor.Extensions.KDB.C(channelSegments, @"channel", global::System.StringComparison.OrdinalIgnoreCase)))].Trim(new char [] {
                            '/'});
                string channelId = channelSegment;
                item[@"youtubeSourceId"] = channelId;
                global::A.YoutubeMediaWidgetController.AddChannelVideosInput(item);
                global::A.YoutubeMediaWidgetController.SetupChannelVideoSelection(item);
            }
        }
        
        /// <summary>
        /// Attaches the GetYoutubePlaylists input and fills channelId from youtubeVideoId, using an
        /// empty string when that value is null. When OFB.ZM returns null, a message naming the
        /// provider method is passed to PJB.BC and the method returns, so no child is created.
        /// </summary>
        private static void AddPlaylistsInput(global::Pelvedor.ApplicationItem item, string definitionPath = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml") {
            global::OFB input = global::OFB.ZM(item, item.Caption, @"GetYoutubePlaylists", definitionPath, @"PlaylistsID", global::A.PHB.amr("mediaYoutubePlaylistsProvider"), CP.DataProviderMethod.GET);
            if (input == null) {
                global::A.PJB.BC(@"YouTube service is not registered, please add a method called " +
                            "GetPlaylists to the provider MediaYoutubePlaylistsProvider of type WebServiceD" +
                            "ataProvider to AllWidgets.xml", new object [0]);
                return;
            }
            input.SetParameterValue(@"channelId", item[@"youtubeVideoId"] ?? string.Empty);
            global::System.Collections.Generic.List<global::Pelvedor.ApplicationItem> children = item.Children;
            if (global::A.YoutubeMediaWidgetController.playlistsSelectionFilter == null) {
                global::A.YoutubeMediaWidgetController.playlistsSelectionFilter = new System.Func<global::Pelvedor.ApplicationItem,bool>(global::A.YoutubeMediaWidgetController.IsPlaylistsSelection);
            }
            global::Pelvedor.ApplicationItem child = children.FirstOrDefault(global::A.YoutubeMediaWidgetController.playlistsSelectionFilter);
            // The predicate matches any child with WidgetId "4-20-1", so a selection child made by
            // an earlier call stops a second one from being created. A new child is passed to
            // CDB.Z together with the parent's layout value, given its own playlist items list,
            // and then set to "4-20-1".
            if (child == null) {
                child = item.CreateChild(item.Caption, typeof(global::SGC), new global::System.Collections.Generic.KeyValuePair<string, string>[] {
                            
                        });
                global::Pelvedor.Extensions.CDB.Z(child, @"layout", item[@"layout"]);
                global::A.YoutubeMediaWidgetController.AddPlaylistItemsInput(child);
                global::A.YoutubeMediaWidgetController.SetupPlaylistVideoSelection(child);
            }
        }
        
        /// <summary>
        /// Sets mediaProvider to GetSingleVideos on the item before asking OFB.ZM for the
        /// GetYoutubePlaylist input, so the item keeps that value even when the input is null and
        /// the method returns null. On success a KTC list child is created unless one already
        /// exists. SetupVideosList gives it WidgetId "5-2", which is what the predicate looks for
        /// on the next call.
        /// </summary>
        private static global::OFB AddPlaylistItemsInput(global::Pelvedor.ApplicationItem item, string definitionPath = "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml") {
            item[@"mediaProvider"] = @"GetSingleVideos";
            global::OFB input = global::OFB.ZM(item, item.Caption, @"GetYoutubePlaylist", definitionPath, @"PlaylistContents", global::A.PHB.amr("mediaYoutubePlaylistsProvider"), CP.DataProviderMethod.GET);
            if (input == null) {
                global::A.PJB.BC(@"YouTube service is not registered, please add a method called Get" +
                            "Playlist to the provider MediaYoutubePlaylistsProvider of type WebServiceDataP" +
                            "rovider to AllWidgets.xml", new object [0]);
                return null;
            }
            global::System.Collections.Generic.List<global::Pelvedor.ApplicationItem> children = item.Children;
            if (global::A.YoutubeMediaWidgetController.playlistItemsListFilter == null) {
                global::A.YoutubeMediaWidgetController.playlistItemsListFilter = new System.Func<global::Pelvedor.ApplicationItem,bool>(global::A.YoutubeMediaWidgetController.IsPlaylistItemsList);
            }
            global::Pelvedor.ApplicationItem child = children.FirstOrDefault(global::A.YoutubeMediaWidgetController.playlistItemsListFilter);
            if (child == null) {
                child = item.CreateChild(item.Caption, typeof(global::KTC), new global::System.Collections.Generic.KeyValuePair<string, string>[] {
                            
                        });
                global::Pelvedor.Extensions.CDB.Z(child, @"layout", item[@"layout"]);
                global::A.YoutubeMediaWidgetController.SetupVideosList(child);
            }
            return input;
        }
        
        /// <summary>
        /// Attaches the channel info input and makes sure one "4-20-1" child exists. That child
        /// gets a playlist items input and becomes a playlist video selection, giving the chain
        /// item, selection child, list grandchild. Returns null, after passing a message to PJB.BC,
        /// when OFB.ZM produces no input.
        /// </summary>
        private static global::OFB AddChannelInfoInput(global::Pelvedor.ApplicationItem item) {
            global::OFB input = global::OFB.ZM(item, item.Caption, @"GetYoutubeChannelInfo", @"Widgets/Videos/Definitions/YoutubePlaylistChannelInfoInput.xml", @"YoutubeChannelInfoResponse/ChannelInfo", global::A.PHB.amr("mediaYoutubePlaylistsProvider"), CP.DataProviderMethod.GET);
            if (input == null) {
                global::A.PJB.BC(@"YouTube service is not registered, please add a method called Get" +
                            "Playlist to the provider MediaYoutubePlaylistsProvider of type WebServiceDataP" +
                            "rovider to AllWidgets.xml", new object [0]);
                return null;
            }
            global::System.Collections.Generic.List<global::Pelvedor.ApplicationItem> children = item.Children;
            if (global::A.YoutubeMediaWidgetController.channelInfoSelectionFilter == null) {
                global::A.YoutubeMediaWidgetController.channelInfoSelectionFilter = new System.Func<global::Pelvedor.ApplicationItem,bool>(global::A.YoutubeMediaWidgetController.IsChannelInfoSelection);
            }
            global::Pelvedor.ApplicationItem child = children.FirstOrDefault(global::A.YoutubeMediaWidgetController.channelInfoSelectionFilter);
            if (child == null) {
                child = item.CreateChild(item.Caption, typeof(global::SGC), new global::System.Collections.Generic.KeyValuePair<string, string>[] {
                            
                        });
                global::Pelvedor.Extensions.CDB.Z(child, @"layout", item[@"layout"]);
                global::A.YoutubeMediaWidgetController.AddPlaylistItemsInput(child);
                global::A.YoutubeMediaWidgetController.SetupPlaylistVideoSelection(child);
            }
            return input;
        }
        
        /// <summary>
        /// Uses the same input as AddChannelInfoInput, but the "4-20-1" child is built through
        /// AddPlaylistsInput with the plural YoutubePlaylistsInput definition and set up as a
        /// playlist selection. AddPlaylistsInput creates its own selection child with a list
        /// beneath it, so when nothing exists yet the chain is four levels deep: item, playlists
        /// child, playlist video child, video list.
        /// </summary>
        private static global::OFB AddChannelInfoWithPlaylistsInput(global::Pelvedor.ApplicationItem item) {
            global::OFB input = global::OFB.ZM(item, item.Caption, @"GetYoutubeChannelInfo", @"Widgets/Videos/Definitions/YoutubePlaylistChannelInfoInput.xml", @"YoutubeChannelInfoResponse/ChannelInfo", global::A.PHB.amr("mediaYoutubePlaylistsProvider"), CP.DataProviderMethod.GET);
            if (input == null) {
                global::A.PJB.BC(@"YouTube service is not registered, please add a method called Get" +
                            "Playlist to the provider MediaYoutubePlaylistsProvider of type WebServiceDataP" +
                            "rovider to AllWidgets.xml", new object [0]);
                return null;
            }
            global::System.Collections.Generic.List<global::Pelvedor.ApplicationItem> children = item.Children;
            if (global::A.YoutubeMediaWidgetController.channelPlaylistsSelectionFilter == null) {
                global::A.YoutubeMediaWidgetController.channelPlaylistsSelectionFilter = new System.Func<global::Pelvedor.ApplicationItem,bool>(global::A.YoutubeMediaWidgetController.IsChannelPlaylistsSelection);
            }
            global::Pelvedor.ApplicationItem child = children.FirstOrDefault(global::A.YoutubeMediaWidgetController.channelPlaylistsSelectionFilter);
            if (child == null) {
                child = item.CreateChild(item.Caption, typeof(global::SGC), new global::System.Collections.Generic.KeyValuePair<string, string>[] {
                            
                        });
                global::Pelvedor.Extensions.CDB.Z(child, @"layout", item[@"layout"]);
                global::A.YoutubeMediaWidgetController.AddPlaylistsInput(child, @"Widgets/Videos/Definitions/YoutubePlaylistsInput.xml");
                global::A.YoutubeMediaWidgetController.SetupPlaylistSelection(child);
            }
            return input;
        }
        
        /// <summary>
        /// Attaches the GetChannelVideos input, whose channelId comes from youtubeSourceId, which
        /// ConfigureFromMediaUrl sets just before this call. A missing "5-2" child is created as a
        /// KTC list and set up through SetupPlaylistDeclarationList.
        /// </summary>
        private static void AddChannelVideosInput(global::Pelvedor.ApplicationItem item) {
            global::OFB input = global::OFB.ZM(item, item.Caption, @"GetChannelVideos", @"Widgets/Videos/Definitions/YoutubeChannelVideosInput.xml", @"Videos", global::A.PHB.amr("mediaYoutubePlaylistsProvider"), CP.DataProviderMethod.GET);
            if (input == null) {
                global::A.PJB.BC(@"YouTube service is not registered, please add a method called Get" +
                            "YoutubeChannelVideos to the provider MediaYoutubePlaylistsProvider of type Web" +
                            "ServiceDataProvider to AllWidgets.xml", new object [0]);
                return;
            }
            input.SetParameterValue(@"channelId", item[@"youtubeSourceId"] ?? string.Empty);
            global::System.Collections.Generic.List<global::Pelvedor.ApplicationItem> children = item.Children;
            if (global::A.YoutubeMediaWidgetController.channelVideosListFilter == null) {
                global::A.YoutubeMediaWidgetController.channelVideosListFilter = new System.Func<global::Pelvedor.ApplicationItem,bool>(global::A.YoutubeMediaWidgetController.IsChannelVideosList);
            }
            global::Pelvedor.ApplicationItem child = children.FirstOrDefault(global::A.YoutubeMediaWidgetController.channelVideosListFilter);
            if (child == null) {
                child = item.CreateChild(item.Caption, typeof(global::KTC), new global::System.Collections.Generic.KeyValuePair<string, string>[] {
                            
                        });
                global::Pelvedor.Extensions.CDB.Z(child, @"layout", item[@"layout"]);
                global::A.YoutubeMediaWidgetController.SetupPlaylistDeclarationList(child);
            }
        }
        
        /// <summary>
        /// Each *Selection setup writes the same caption, WidgetId "4-20-1", widget name,
        /// IsClientOnly false and SGC controller type. They differ only in the resource key passed
        /// to ZHB.aml for mediaTitle, and "4-20-1" is the id the selection predicates match.
        /// </summary>
        private static void SetupPlaylistSelection(global::Pelvedor.ApplicationItem item) {
            item[@"caption"] = @"MediaStreamPlaylistSelection";
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_watch_id_caption");
            item.WidgetId = @"4-20-1";
            item.Widget = @"Media.StreamPlaylistSelection";
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::SGC);
        }
        
        private static void SetupSourceSelection(global::Pelvedor.ApplicationItem item) {
            item[@"caption"] = @"MediaStreamPlaylistSelection";
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_source_caption");
            item.WidgetId = @"4-20-1";
            item.Widget = @"Media.StreamPlaylistSelection";
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::SGC);
        }
        
        private static void SetupPlaylistVideoSelection(global::Pelvedor.ApplicationItem item) {
            item[@"caption"] = @"MediaStreamPlaylistSelection";
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_playlist_video_source_caption");
            item.WidgetId = @"4-20-1";
            item.Widget = @"Media.StreamPlaylistSelection";
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::SGC);
        }
        
        /// <summary>
        /// List setups share WidgetId "5-2", the List widget and the KTC controller type, and pass
        /// the default list layout template path to CDB.Z. "5-2" is the id the list predicates look
        /// for.
        /// </summary>
        private static void SetupVideosList(global::Pelvedor.ApplicationItem item) {
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_videos_list_header");
            item.WidgetId = @"5-2";
            item.Widget = @"List";
            item.IsClientOnly = false;
            global::Pelvedor.Extensions.CDB.Z(item, @"layoutTemplatePath", @"Lists/_ListDefault");
            item.ControllerType = typeof(global::KTC);
        }
        
        private static void SetupSpecificVideoSelection(global::Pelvedor.ApplicationItem item) {
            item[@"caption"] = @"MediaStreamPlaylistSelection";
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_specific_video_source_caption");
            item.WidgetId = @"4-20-1";
            item.Widget = @"Media.StreamPlaylistSelection";
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::SGC);
        }
        
        private static void SetupSpecificVideoList(global::Pelvedor.ApplicationItem item) {
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_specific_video_title");
            item.WidgetId = @"5-2";
            item.Widget = @"List";
            global::Pelvedor.Extensions.CDB.Z(item, @"layoutTemplatePath", @"Lists/_ListDefault");
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::KTC);
        }
        
        private static void SetupChannelVideoSelection(global::Pelvedor.ApplicationItem item) {
            // false.ToString() yields "False", so autoPlay is stored as that string. No other
            // setup in this class writes autoPlay.
            item[@"autoPlay"] = false.ToString();
            item[@"caption"] = @"MediaStreamPlaylistSelection";
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_video_list_caption");
            item.WidgetId = @"4-20-1";
            item.Widget = @"Media.StreamPlaylistSelection";
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::SGC);
        }
        
        /// <summary>
        /// Used for the channel videos list. Apart from its title resource key, it writes the same
        /// values as SetupVideosList.
        /// </summary>
        private static void SetupPlaylistDeclarationList(global::Pelvedor.ApplicationItem item) {
            item[@"mediaTitle"] = global::A.ZHB.aml("youtube_playlist_declaration_title");
            item.WidgetId = @"5-2";
            item.Widget = @"List";
            global::Pelvedor.Extensions.CDB.Z(item, @"layoutTemplatePath", @"Lists/_ListDefault");
            item.IsClientOnly = false;
            item.ControllerType = typeof(global::KTC);
        }

        /// <summary>
        /// Public entry point that forwards to the protected PreInitialize, so the WidgetId check
        /// runs before any configuration.
        /// </summary>
        public static void PreInitializeWidget(global::Pelvedor.ApplicationItem applicationItem) {
            global::A.YoutubeMediaWidgetController.PreInitialize(applicationItem);
        }
        
        /// <summary>
        /// Both parameter predicates compare Name with YoutubePlaylistID using ==, which is an
        /// ordinal, case-sensitive string comparison.
        /// </summary>
        private static bool IsPlaylistParameter(global::Pelvedor.DataModel.WSInputParameter parameter) {
            return parameter.Name == @"YoutubePlaylistID";
        }
        
        private static bool IsChannelPlaylistParameter(global::Pelvedor.DataModel.WSInputParameter parameter) {
            return parameter.Name == @"YoutubePlaylistID";
        }
        
        /// <summary>
        /// The WidgetId predicates use OrdinalIgnoreCase, and the static string.Equals returns
        /// false for a null WidgetId rather than throwing.
        /// </summary>
        private static bool IsPlaylistsSelection(global::Pelvedor.ApplicationItem item) {
            return string.Equals(item.WidgetId, @"4-20-1", global::System.StringComparison.OrdinalIgnoreCase);
        }
        
        private static bool IsPlaylistItemsList(global::Pelvedor.ApplicationItem item) {
            return string.Equals(item.WidgetId, @"5-2", global::System.StringComparison.OrdinalIgnoreCase);
        }
        
        private static bool IsChannelInfoSelection(global::Pelvedor.ApplicationItem item) {
            return string.Equals(item.WidgetId, @"4-20-1", global::System.StringComparison.OrdinalIgnoreCase);
        }
        
        private static bool IsChannelPlaylistsSelection(global::Pelvedor.ApplicationItem item) {
            return string.Equals(item.WidgetId, @"4-20-1", global::System.StringComparison.OrdinalIgnoreCase);
        }
        
        private static bool IsChannelVideosList(global::Pelvedor.ApplicationItem item) {
            return string.Equals(item.WidgetId, @"5-2", global::System.StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Registered under the name "Voting" through LWC and parameterised on NSB. Its two overrides
    /// supply a string and a new NSB instance for each item.
    /// </summary>
    [global::IFC(AllMembers = true)] 
    [global::LWC(@"Voting")] 
    internal sealed class VotingController : global::GBC<global::NSB> {

        public VotingController() {
        }
        
        /// <summary>
        /// Built from the item's Id: an item with Id 42 gives "VOTING_TYPxX_42".
        /// </summary>
        protected override string NMB(
                    global::Pelvedor.ApplicationItem C) {
            return string.Format(@"VOTING_TYPxX_{0}", C.Id);
        }
        
        /// <summary>
        /// Creates a new VSB on every call, passing the item, CP.TH.KC wrapped as a nullable Guid,
        /// and true.
        /// </summary>
        protected override global::NSB QMB(
                    global::Pelvedor.ApplicationItem C) {
            return new global::VSB(C, new System.Nullable<global::System.Guid>(CP.TH.KC), true);
        }
    }

    /// <summary>
    /// Voting option data object holding a name, an image reference and an order, which can be
    /// filled from a CMSListContent entry.
    /// </summary>
    internal sealed class VotingOption : global::Pelvedor.DataModel.AMObject {
        private string _Name;
        
        private string _ImageUrl;
        
        private int _Order;

        public VotingOption() {
        }

        /// <summary>
        /// Runs the parameterless constructor first and then copies the source fields. A null
        /// source makes CopyFrom throw on its first member access.
        /// </summary>
        public VotingOption(global::Pelvedor.CMSListContent source) : 
                this() {
            this.CopyFrom(source);
        }
        
        internal string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
        
        internal string ImageUrl {
            get {
                return this._ImageUrl;
            }
            set {
                this._ImageUrl = value;
            }
        }
        
        internal int Order {
            get {
                return this._Order;
            }
            set {
                this._Order = value;
            }
        }
        
        /// <summary>
        /// Copies four values, including Id, which this class does not declare. ImageUrl receives
        /// the source's ImageId unchanged, so it holds that id value rather than a URL built from
        /// it.
        /// </summary>
        private void CopyFrom(global::Pelvedor.CMSListContent source) {
            this.Id = source.Id;
            this.Order = source.Order;
            this.ImageUrl = source.ImageId;
            this.Name = source.Name;
        }
    }
}
