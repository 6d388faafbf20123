/*
 * Configures a YouTube widget item from its source URL by building a tree of data inputs and child
 * items. PreInitializeWidget passes the item to InitializeWidget, which acts only when the item's
 * widget id matches the YouTube player id. The source is parsed as a video, playlist or channel
 * link, and the extracted id is written back onto the item. One of the Initialize*Definition
 * methods then adds a WidgetInput and, when missing, a configured child item; some recurse into
 * each other to nest children. A player initializer then sets the item's template, widget id and
 * controller type.
 */
namespace Services.Core.Widgets
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Android.Runtime;
	using Pelvedor.DataModel;
	using DataProviders;
	using StaticResources;

	/// <summary>
	/// Preserve(AllMembers) keeps every member through the Xamarin linker, since the static methods
	/// are reached only through this class.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal sealed class YoutubeWidget : Activity
	{
		public YoutubeWidget()
		{
		}

		/// <summary>
		/// Standard Xamarin.Android constructor used when the runtime wraps an existing Java object
		/// handle.
		/// </summary>
		public YoutubeWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected static void InitializeWidget(Item mediaItem)
		{
			// The comparison ignores case, and any other widget id leaves the item untouched.
			if (string.Equals(mediaItem.WidgetId, Constants.YoutubePlayerWidget, StringComparison.OrdinalIgnoreCase)) 
				InternalProcessYoutubeOnline(mediaItem);
		}

		private static void InternalProcessYoutubeOnline(Item mediaItem)
		{
			// A missing flag converts to false and selects the non-dynamic path. A present value
			// that is not a boolean string makes Convert throw.
			bool isDynamic = Convert.ToBoolean(mediaItem[Constants.XmlIsDynamicYoutubeSource]); 
			string source = Convert.ToString(mediaItem[ArrayNames.Source]) ?? string.Empty;

			// The three URL checks below are separate ifs, not else-ifs, so a source matching
			// several markers runs each matching block on the same item.
			if (source.Contains(Constants.YoutubeVideoUrl) || source.Contains(Constants.YoutubeVideoUrlShort))
			{
				// new Uri throws for a relative or malformed string. Segments keep their trailing
				// slash, so a path "/a/b/" gives "/", "a/", "b/", and the Trim('/') below turns
				// the chosen segment into "b".
				string[] segments = new Uri(source).Segments;
				string youtubeVideoID = string.Empty;

				// The id is the segment right after the marker segment, whichever URL form
				// matched.
				if (source.Contains(Constants.YoutubeVideoUrl))
					youtubeVideoID = segments[segments.GetIndexOf(Constants.Watch, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
				else
					youtubeVideoID = segments[segments.GetIndexOf(Constants.YoutubeVideoIdUrl, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');

				bool isPlayList = false;

				// Any id that does not start with PlayVar is sent down the playlist branches.
				if (!youtubeVideoID.StartsWith(Constants.PlayVar))
					isPlayList = true;

				// Stored before any input is built because the input setup below reads the id back
				// from the item.
				mediaItem[Constants.VideoId] = youtubeVideoID;

				if (isDynamic)
				{
					if (isPlayList)
					{
						WidgetInput playListInput = InitializeDynamicPlayListInputDefinition(mediaItem);

						// The linked-player input drops its Param2 parameter when present and gets
						// the id in Param1 instead.
						WSInputParameter videoId =
							playListInput.Parameters.FirstOrDefault(parameter => parameter.Name == Constants.Param2);

						if (videoId != null)
							playListInput.Parameters.Remove(videoId);

						playListInput.SetParameterValue(Constants.Param1, mediaItem[Constants.VideoId] ?? string.Empty);

						InitializePlaylistPlayer(mediaItem);
					}
					else
					{
						// A single id goes through a one-video playlist input, and the item then
						// becomes a video-details player.
						InitializeDynamicPlaylist(mediaItem, Constants.YoutubeOneVideoPlaylistOutputDefinition);
						InitializeVideoDetailsPlayer(mediaItem);
					}
				}
				else
				{
					if (isPlayList)
					{
						WidgetInput playListInput = InitializePlayListInputDefinition(mediaItem);

						WSInputParameter videoId =
							playListInput.Parameters.FirstOrDefault(parameter => parameter.Name == Constants.Param2);

						if (videoId != null)
							playListInput.Parameters.Remove(videoId);

						playListInput.SetParameterValue(Constants.Param1, mediaItem[Constants.VideoId] ?? string.Empty);

						InitializePlaylistPlayer(mediaItem);
					}
					else
					{
						// Remove(0, 2) drops the first two characters of the stored id, and the
						// rest is appended to YoutubeGetPlayList. An id shorter than two
						// characters makes Remove throw.
						string playListTarget = Constants.YoutubeGetPlayList + mediaItem[Constants.VideoId].Remove(0, 2);

						InitializePlayListItemsDefinition(mediaItem, Constants.YoutubePlaylistItemsOutputDefinition)
							.SetParameterValue(Constants.YoutubeXmlChannelId, playListTarget, true);

						InitializeYoutubePlayer(mediaItem);
					}
				}
			}

			// The playlist id goes both onto the item and into the playlist-items input's
			// channel-id parameter.
			if (source.Contains(Constants.YoutubePlaylistUrl))
			{
				// Play list detected
				string[] segments = new Uri(source).Segments;

				string playListID =
					segments[segments.GetIndexOf(Constants.YoutubePlaylistUrlIdentifier, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');

				mediaItem[Constants.YoutubePlayListId] = playListID;

				InitializePlayListItemsDefinition(mediaItem, Constants.YoutubePlaylistItemsOutputDefinition)
					.SetParameterValue(Constants.YoutubeXmlChannelId, mediaItem[Constants.YoutubePlayListId] ?? string.Empty, true);

				InitializeYoutubePlayer(mediaItem);
			}

			if (source.Contains(Constants.ChannelUrl))
			{
				string[] segments = new Uri(source).Segments;

				string channelID = segments[segments.GetIndexOf(Constants.ChannelUrlIdentifier, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
				mediaItem[Constants.ChannelId] = channelID;

				// The channel input reads ChannelId from the item, so the id must be stored first,
				// as the line above does.
				InitializePlayListDefinition(mediaItem);
				InitializeDetailsLinkedPlayer(mediaItem);
			}
		}

		/// <summary>
		/// Adds the playlist input, seeds it with the item's VideoId, and creates one child that
		/// becomes a YouTube player backed by its own playlist-items input. If the input cannot be
		/// added, it logs a warning and no child is created.
		/// </summary>
		private static void InitializeDynamicPlaylist(Item mediaItem,
			string definition = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
		{
			WidgetInput dynamicPlaylistInput = WidgetInput.CreateAndAdd(mediaItem, mediaItem.Caption,
				Constants.YoutubeWidgetPlaylistInputType, definition,
				Constants.YoutubePlaylistInputSource, InputDataProviderFactory.Create(Constants.YoutubePlaylistInputProvider),
				DataProviderMethod.GET);

			if (dynamicPlaylistInput == null)
			{
				StaticLogger.Warn("Youtube: Could not add dynamic playlist input");
				return;
			}

			dynamicPlaylistInput.SetParameterValue(Constants.YoutubeVideoIdParameter, mediaItem[Constants.VideoId] ?? string.Empty);

			// The child is created only when no child with YoutubeWidgetId exists.
			// InitializeYoutubePlayer gives the new child that id, so a repeated call finds it and
			// adds no duplicate.
			if (mediaItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, Constants.YoutubeWidgetId, StringComparison.OrdinalIgnoreCase)) == null)
			{
				Item childItem = mediaItem.CreateChild(mediaItem.Caption, typeof(Activity));
				ItemExtensionProvider.SetParameter(childItem, Constants.ElementName,
					mediaItem[Constants.ElementName]);
				InitializePlayListItemsDefinition(childItem, Constants.YoutubePlaylistItemsOutputDefinition);
				InitializeYoutubePlayer(childItem);
			}
		}

		/// <summary>
		/// Marks the item's provider as "playlistitems", adds the input and, when missing, a
		/// video-player child. It returns the input so callers can set parameters on it, or null
		/// after logging when the input could not be added.
		/// </summary>
		private static WidgetInput InitializePlayListItemsDefinition(Item mediaItem,
		string definition = "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml")
		{
			mediaItem[ArrayNames.YoutubeProvider] = "playlistitems";

			WidgetInput youtubeLinkedPlayerInput = WidgetInput.CreateAndAdd(mediaItem, mediaItem.Caption,
				Constants.YoutubePlayListInputType, definition,
				Constants.YoutubePlaylistItemsInputSource, InputDataProviderFactory.Create(Constants.YoutubePlaylistItemsInputProvider),
				DataProviderMethod.GET);

			if (youtubeLinkedPlayerInput == null)
			{
				StaticLogger.Warn("Youtube: Could not initialize playlist input");
				return null;
			}

			// The guard looks for YoutubeVideoWidgetId, the id InitializePlaylistItemPlayer
			// assigns to the child, which keeps this step from adding a second child.
			if (mediaItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, Constants.YoutubeVideoWidgetId, StringComparison.OrdinalIgnoreCase)) == null)
			{
				Item childItem = mediaItem.CreateChild(mediaItem.Caption, typeof(VideoPlayerActivity));
				ItemExtensionProvider.SetParameter(childItem, Constants.ElementName,
					mediaItem[Constants.ElementName]);
				InitializePlaylistItemPlayer(childItem);
			}

			return youtubeLinkedPlayerInput;
		}

		/// <summary>
		/// Same shape as the dynamic variant below but with a different child: here the child gets
		/// a playlist-items input and a plain YouTube player. Returns the input, or null when it
		/// could not be added.
		/// </summary>
		private static WidgetInput InitializePlayListInputDefinition(Item mediaItem)
		{
			WidgetInput linkedPlayerInput = WidgetInput.CreateAndAdd(mediaItem, mediaItem.Caption,
				Constants.YoutubeLinkedPlayerInputType, Constants.YoutubeLinkedPlayerOutputDefinition,
				Constants.YoutubeLinkedPlayerInputSource, InputDataProviderFactory.Create(Constants.YoutubeLinkedPlayerInputProvider),
				DataProviderMethod.GET);

			if (linkedPlayerInput == null)
			{
				StaticLogger.Warn("Youtube: Could not add playlist items input");
				return null;
			}

			if (mediaItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, Constants.YoutubeWidgetId, StringComparison.OrdinalIgnoreCase)) == null)
			{
				Item childItem = mediaItem.CreateChild(mediaItem.Caption, typeof(Activity));
				ItemExtensionProvider.SetParameter(childItem, Constants.ElementName,
					mediaItem[Constants.ElementName]);
				InitializePlayListItemsDefinition(childItem, Constants.YoutubePlaylistNormalOutputDefinition);
				InitializeYoutubePlayer(childItem);
			}

			return linkedPlayerInput;
		}

		/// <summary>
		/// Builds the deepest tree. The item gets a linked-player input and child A. A gets a
		/// dynamic playlist input and becomes a details player. A's child B gets a playlist-items
		/// input and becomes a YouTube player. B's child C becomes a video player.
		/// </summary>
		private static WidgetInput InitializeDynamicPlayListInputDefinition(Item mediaItem)
		{
			WidgetInput linkedPlayerInput = WidgetInput.CreateAndAdd(mediaItem, mediaItem.Caption,
				Constants.YoutubeLinkedPlayerInputType, Constants.YoutubeLinkedPlayerOutputDefinition,
				Constants.YoutubeLinkedPlayerInputSource, InputDataProviderFactory.Create(Constants.YoutubeLinkedPlayerInputProvider),
				DataProviderMethod.GET);

			if (linkedPlayerInput == null)
			{
				StaticLogger.Warn("Youtube: Could not add playlist items input");
				return null;
			}

			if (mediaItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, Constants.YoutubeWidgetId, StringComparison.OrdinalIgnoreCase)) == null)
			{
				Item childItem = mediaItem.CreateChild(mediaItem.Caption, typeof(Activity));
				ItemExtensionProvider.SetParameter(childItem, Constants.ElementName,
					mediaItem[Constants.ElementName]);
				// Runs before InitializeVideoDetailsPlayer, so the child's widget id is set to
				// YoutubeWidgetId only after its own subtree is built.
				InitializeDynamicPlaylist(childItem, Constants.YoutubePlayListLatestVideoOutputConfig);
				InitializeVideoDetailsPlayer(childItem);
			}

			return linkedPlayerInput;
		}

		/// <summary>
		/// Adds the channel playlist input, fills Param2 with the stored ChannelId, and adds a
		/// channel-item video-player child when none exists. If the input cannot be added, it logs
		/// a warning and returns.
		/// </summary>
		private static void InitializePlayListDefinition(Item mediaItem)
		{
			WidgetInput playlistInput = WidgetInput.CreateAndAdd(mediaItem, mediaItem.Caption,
				Constants.YoutubeChannelPlaylistInputType, Constants.YoutubePlayListNormalOutputDefinition,
				Constants.YoutubeChannelInputSource, InputDataProviderFactory.Create(Constants.YoutubeChannelInputProvider),
				DataProviderMethod.GET);

			if (playlistInput == null)
			{
				StaticLogger.Warn("Youtube: Could not add playlist input");
				return;
			}

			playlistInput.SetParameterValue(Constants.Param2, mediaItem[Constants.ChannelId] ?? string.Empty);

			if (mediaItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, Constants.YoutubeVideoWidgetId, StringComparison.OrdinalIgnoreCase)) == null)
			{
				Item childItem = mediaItem.CreateChild(mediaItem.Caption, typeof(VideoPlayerActivity));
				ItemExtensionProvider.SetParameter(childItem, Constants.ElementName,
					mediaItem[Constants.ElementName]);

				InitializeChannelPlaylistPlayer(childItem);
			}
		}

		/// <summary>
		/// This setter and the three below set layout type, template, widget id and name,
		/// client-only flag and controller type. They differ in the template loaded, and
		/// InitializeDetailsLinkedPlayer also sets IsTriggerItem.
		/// </summary>
		private static void InitializeVideoDetailsPlayer(Item mediaItem)
		{
			mediaItem[ArrayNames.LayoutType] = Constants.TemplateLayout;
			mediaItem[ArrayNames.Template] = TemplateProvider.Load(Constants.YoutubeVideoDetailsTemplate);
			mediaItem.WidgetId = Constants.YoutubeWidgetId;
			mediaItem.Widget = Constants.YoutubeWidgetName;
			mediaItem.IsClientOnly = false;
			mediaItem.ControllerType = typeof(Activity);
		}

		private static void InitializeYoutubePlayer(Item mediaItem)
		{
			mediaItem[ArrayNames.LayoutType] = Constants.TemplateLayout;
			mediaItem[ArrayNames.Template] = TemplateProvider.Load(Constants.YoutubePlayerTemplate);
			mediaItem.WidgetId = Constants.YoutubeWidgetId;
			mediaItem.Widget = Constants.YoutubeWidgetName;
			mediaItem.IsClientOnly = false;
			mediaItem.ControllerType = typeof(Activity);
		}

		/// <summary>
		/// Item-level setup for a list entry: it sets an item template and a player mode rather
		/// than a layout template, and uses VideoPlayerActivity as the controller.
		/// </summary>
		private static void InitializePlaylistItemPlayer(Item mediaItem)
		{
			mediaItem[ArrayNames.ItemTemplate] = TemplateProvider.Load(Constants.YoutubePlaylistItemTemplate);
			mediaItem.WidgetId = Constants.YoutubeVideoWidgetId;
			mediaItem.Widget = Constants.YoutubeVideoWidgetName;
			mediaItem.IsClientOnly = false;
			ItemExtensionProvider.SetParameter(mediaItem, ArrayNames.PlayerMode, Constants.YoutubePlaylistItemMode);
			mediaItem.ControllerType = typeof(VideoPlayerActivity);
		}

		private static void InitializePlaylistPlayer(Item mediaItem)
		{
			mediaItem[ArrayNames.LayoutType] = Constants.TemplateLayout;
			mediaItem[ArrayNames.Template] = TemplateProvider.Load(Constants.YoutubePlaylistPlayerTemplate);
			mediaItem.WidgetId = Constants.YoutubeWidgetId;
			mediaItem.Widget = Constants.YoutubeWidgetName;
			mediaItem.IsClientOnly = false;
			mediaItem.ControllerType = typeof(Activity);
		}

		private static void InitializeDetailsLinkedPlayer(Item mediaItem)
		{
			// Stored as the string "False", since bool.ToString capitalises the value.
			mediaItem[Constants.IsTriggerItem] = false.ToString();
			mediaItem[ArrayNames.LayoutType] = Constants.TemplateLayout;
			mediaItem[ArrayNames.Template] = TemplateProvider.Load(Constants.YoutubeLinkedPlayerTemplate);
			mediaItem.WidgetId = Constants.YoutubeWidgetId;
			mediaItem.Widget = Constants.YoutubeWidgetName;
			mediaItem.IsClientOnly = false;
			mediaItem.ControllerType = typeof(Activity);
		}

		/// <summary>
		/// Like InitializePlaylistItemPlayer, but with the channel item template and the channel
		/// player mode.
		/// </summary>
		private static void InitializeChannelPlaylistPlayer(Item mediaItem)
		{
			mediaItem[ArrayNames.ItemTemplate] = TemplateProvider.Load(Constants.YoutubeChannelItemTemplate);
			mediaItem.WidgetId = Constants.YoutubeVideoWidgetId;
			mediaItem.Widget = Constants.YoutubeVideoWidgetName;
			ItemExtensionProvider.SetParameter(mediaItem, ArrayNames.PlayerMode, Constants.YoutubeChannelItemMode);
			mediaItem.IsClientOnly = false;
			mediaItem.ControllerType = typeof(VideoPlayerActivity);
		}

		/// <summary>
		/// Public entry point. It forwards to the protected InitializeWidget, which applies the
		/// widget-id check.
		/// </summary>
		public static void PreInitializeWidget(Item applicationItem)
		{
			InitializeWidget(applicationItem);
		}
	}
}
