/*
 * Turns a YouTube widget item in the application tree into concrete widget items, data provider
 * inputs and child view items, based on the URL stored on the item. PreInitializeWidget forwards
 * to InitializeWidget, which acts only when the item's WidgetId equals YoutubePlaylist, ignoring
 * case. ProcessWidgetUrl then parses the URL and chooses a setup: a single video, a rich-media
 * playlist, a playlist-items list, a power playlist or a short link. Each Create*Input method
 * builds a DataProviderInput on an item and adds a child view item when no child with the expected
 * WidgetId exists yet. Each Set*Properties method stamps WidgetId, Widget, ControllerType and a
 * translated display name onto an item. The extracted ids are first stored on the item under
 * YouTubeParameter keys, and the input steps read them back from there.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using PreserveAttribute = Pelvedor.PreserveAttribute;

namespace AM
{
	[Preserve(AllMembers = true)]
	internal sealed class YoutubeWidgetInitializer : BaseWidget
	{
		public YoutubeWidgetInitializer()
		{
		}

		/// <summary>
		/// Constructor taking a JNI handle and ownership mode, passed on to the base;
		/// Xamarin.Android uses this form when wrapping an existing Java object.
		/// </summary>
		public YoutubeWidgetInitializer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Initialize YouTube widgets
		/// </summary>
		/// <param name="applicationItem"></param>
		protected static void InitializeWidget(ApplicationItem applicationItem)
		{
			// Items with any other WidgetId are left unchanged.
			if (string.Equals(applicationItem.WidgetId, YoutubePlaylist, StringComparison.OrdinalIgnoreCase))
			{
				ProcessWidgetUrl(applicationItem);
			}
		}

		/// <summary>
		/// Reads the widget url and creates the inputs and views that belong to it.
		/// </summary>
		/// <param name="widget"></param>
		private static void ProcessWidgetUrl(ApplicationItem widget)
		{
			// The rich-media flag is read once up front and later chooses between the rich-media
			// and plain branches.
			bool richMedia = ValueConverter.ToBoolean(widget[PropertyParameter.CategoryMobileWidgetRichMediaYesNo]);
			string widgetUrl = ValueConverter.ToText(widget[YouTubeParameter.WidgetUrl]);
			// A null URL becomes an empty string, so the Contains checks below can run without
			// further null tests.
			if (widgetUrl == null)
				widgetUrl = string.Empty;

			// This block and the two after it are separate ifs, not else-ifs, so a URL matching
			// more than one pattern runs more than one setup on the same item.
			if (widgetUrl.Contains(YoutubeLink) || widgetUrl.Contains(YoutubeShortenedLink))
			{
				// Uri.Segments keeps each segment's trailing slash; for example, a path /a/b
				// yields "/", "a/" and "b". The id is taken from the segment right after the
				// marker segment, with slashes trimmed.
				string[] urlSegments = new Uri(widgetUrl).Segments;
				string widgetYouTubeUrl = string.Empty;
				// Widget holds a youtube web address ending with v=<youtube id>
				if (widgetUrl.Contains(YoutubeLink))
				{
					string id = urlSegments[ArrayHelper.IndexOf(urlSegments, YouTubeIdWebAddressSegment, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
					widgetYouTubeUrl = id;
				}
				// Widget holds new YouTube (shortened) url ending with <youtube id>
				else
				{
					string id = urlSegments[ArrayHelper.IndexOf(urlSegments, YouTubeShortenedIdWebAddressSegment, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
					widgetYouTubeUrl = id;
				}

				// An id that does not start with YouTubeNone is treated as a single video; one
				// that does start with it is handled as a playlist.
				bool uniqueId = false;
				if (!widgetYouTubeUrl.StartsWith(YouTubeNone))
				{
					uniqueId = true;
				}
				// Stored before branching, because the video paths read YouTubeParameter.Id back
				// when they fill the YouTubeId parameter.
				widget[YouTubeParameter.Id] = widgetYouTubeUrl;

				// rich media widget
				if (richMedia)
				{
					if (uniqueId)
					{
						DataProviderInput widgetInput = CreateRichMediaVideoInput(widget);
						if (widgetInput == null)
							return;

						// The input's ItemId parameter, if present, is removed, and YouTubeId is
						// set instead, keying the video input by the extracted id.
						var param = widgetInput.Parameters.FirstOrDefault(x => x.Name == ParameterName.ItemId);
						if (param != null)
						{
							widgetInput.Parameters.Remove(param);
						}

						widgetInput.SetParameterValue(ParameterName.YouTubeId, widget[YouTubeParameter.Id] ?? string.Empty);
						SetVideoWidgetProperties(widget);
					}
					else
					{
						// Rich-media playlist: the item gets a playlist input, plus a
						// YoutubeRegularWidget child with its own items input when none exists.
						CreatePlaylistInput(widget, InputItemType.YoutubeRichMediaPlaylist);
						SetPlaylistWidgetProperties(widget);
					}
				}
				// If it is not a rich media widget
				else if (uniqueId)
				{
					DataProviderInput widgetInput = CreateVideoInput(widget);
					if (widgetInput == null)
						return;

					var param = widgetInput.Parameters.FirstOrDefault(x => x.Name == ParameterName.ItemId);
					if (param != null)
					{
						widgetInput.Parameters.Remove(param);
					}

					widgetInput.SetParameterValue(ParameterName.YouTubeId, widget[YouTubeParameter.Id] ?? string.Empty);
					SetVideoWidgetProperties(widget);
				}
				else
				{
					// Temporarily store the playlist id
					string playlistId = $"{PlaylistItems}{widget[YouTubeParameter.Id].Remove(0, 2)}";

					// If the items input cannot be created, the method returns before the widget
					// properties are applied, leaving the item's WidgetId unchanged.
					DataProviderInput widgetInput = CreatePlaylistItemsInput(widget, InputItemType.YoutubeRegularWidget);
					if (widgetInput == null)
						return;
					widgetInput.SetParameter(DataProviderParameter.MaxVideoAmount, playlistId, true);
					SetPlaylistItemsWidgetProperties(widget);
				}
			}

			// Power-playlist URLs: the id following the YouTubePlaylistId segment is stored as
			// PlaylistId, and a playlist-items input is always built on the item itself.
			if (widgetUrl.Contains(YouTubePlaylistPowerPlaylist))
			{
				string[] urlSegments = new Uri(widgetUrl).Segments;
				string id = urlSegments[ArrayHelper.IndexOf(urlSegments, YouTubePlaylistId, StringComparison.OrdinalIgnoreCase) + 1].Trim('/');

				string widgetYouTubeUrl = id;
				widget[YouTubeParameter.PlaylistId] = widgetYouTubeUrl;

				// This is a playlist, always create the items widget
				DataProviderInput widgetInput = CreatePlaylistItemsInput(widget, InputItemType.YoutubeRegularWidget);
				if (widgetInput == null)
					return;
				widgetInput.SetParameter(DataProviderParameter.MaxVideoAmount, widget[YouTubeParameter.PlaylistId] ?? string.Empty, true);
				SetPlaylistItemsWidgetProperties(widget);
			}

			// Runs only for youtu.be URLs that matched neither earlier link pattern. The id after
			// a "playlist" segment is stored as ShortLinkId before CreateShortLinkInput reads it.
			if (widgetUrl.Contains("youtu.be") && !widgetUrl.Contains(YoutubeLink) && !widgetUrl.Contains(YoutubeShortenedLink))
			{
				string[] urlSegments = new Uri(widgetUrl).Segments;
				string id = urlSegments[ArrayHelper.IndexOf(urlSegments, "playlist", StringComparison.OrdinalIgnoreCase) + 1].Trim('/');

				string shortLinkId = id;

				widget[YouTubeParameter.ShortLinkId] = shortLinkId;
				CreateShortLinkInput(widget);
				SetShortLinkWidgetProperties(widget);
			}
		}

		/// <summary>
		/// Creates the playlist input of the YouTube widget
		/// </summary>
		/// <param name="widget">The (parent) YouTube widget</param>
		/// <param name="youTubeInput">The optional YouTube widget input widget xml to use</param>
		private static void CreatePlaylistInput(ApplicationItem widget, string youTubeInput = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
		{
			// The input is created first. On failure, the method logs and returns without adding
			// the child view.
			DataProviderInput widgetInput = DataProviderInput.Create(widget, widget.Caption, FullLoadInput, youTubeInput, FirstServerWidget, ValueConverter.ToKey(PlaylistInputDefinition),
										Providers.DataProviderMethod.GET);
			if (widgetInput == null)
			{
				Logger.Error("Critical error: No YouTube input could be found (getDataProviderInputWidget), YouTube widget will no work correctly.");
				return;
			}

			// Reads YouTubeParameter.Id from the item passed in, not from its parent, falling back
			// to an empty string when that key has no value.
			widgetInput.SetParameterValue(ParameterName.PlaylistId, widget[YouTubeParameter.Id] ?? string.Empty);

			// An existing YoutubeRegularWidget child is reused as-is, so only the first call adds
			// and configures the child. The input itself is created on every call.
			ApplicationItem child = widget.Children.FirstOrDefault(x => string.Equals(x.WidgetId, YoutubeRegularWidget, StringComparison.OrdinalIgnoreCase));
			if (child == null)
			{
				// Create a child of the actual widget, for the actual view
				child = widget.AddChild(widget.Caption, typeof(BaseWidget), new KeyValuePair<string, string>[] { });

				ItemProperty.Set(child, PackageName, widget[PackageName]);

				// The new child gets its own playlist-items input, which in turn adds a
				// MasterScreen view under that child.
				CreatePlaylistItemsInput(child, InputItemType.YoutubeRegularWidget);
				SetPlaylistItemsWidgetProperties(child);
			}
		}

		/// <summary>
		/// Creates the playlist items input of the YouTube widget
		/// </summary>
		/// <param name="widget">The (parent) YouTube widget</param>
		/// <param name="youTubeInput">The optional YouTube widget input widget xml to use</param>
		/// <returns>The YouTube widget data provider widget input</returns>
		private static DataProviderInput CreatePlaylistItemsInput(ApplicationItem widget, string youTubeInput = "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml")
		{
			// DataSourceType is set before the input is created, so it stays set even when
			// creation fails and null is returned.
			widget[PropertyParameter.DataSourceType] = PlaylistItemsDataSource;
			DataProviderInput widgetInput = DataProviderInput.Create(widget, widget.Caption, YouTubeFullLoadInput, youTubeInput, YouTubePlaylistItemsWidgetInputServer, ValueConverter.ToKey(YouTubePlaylistItemsWidgetInput),
										Providers.DataProviderMethod.GET);
			if (widgetInput == null)
			{
				Logger.Error("Critical error: No YouTube input could be found (getDataProviderInputWidget), YouTube widget will no work correctly.");
				return null;
			}
			// The MasterScreen child carries the dynamic view for the list and is created only
			// when missing.
			ApplicationItem child = widget.Children.FirstOrDefault(x => string.Equals(x.WidgetId, MasterScreen, StringComparison.OrdinalIgnoreCase));
			if (child == null)
			{
				// Create a child of the actual widget, for the actual view
				child = widget.AddChild(widget.Caption, typeof(DynamicWidget), new KeyValuePair<string, string>[] { });
				ItemProperty.Set(child, PackageName, widget[PackageName]);

				SetPlaylistItemsViewProperties(child);
			}
			return widgetInput;
		}

		/// <summary>
		/// Single-video setup: a video input on the item, plus, when missing, a
		/// YoutubeRegularWidget child with a playlist-items input of type
		/// YoutubeVideoPlaylistItems.
		/// </summary>
		private static DataProviderInput CreateVideoInput(ApplicationItem widget)
		{
			DataProviderInput widgetInput = DataProviderInput.Create(widget, widget.Caption, VideoFullLoadInput, InputItemType.YoutubeVideoInput, VideoServerWidget, ValueConverter.ToKey(VideoInputDefinition),
										Providers.DataProviderMethod.GET);
			if (widgetInput == null)
			{
				Logger.Error("Critical error: No YouTube input could be found (getDataProviderInputWidget), YouTube widget will no work correctly.");
				return null;
			}
			ApplicationItem child = widget.Children.FirstOrDefault(x => string.Equals(x.WidgetId, YoutubeRegularWidget, StringComparison.OrdinalIgnoreCase));
			if (child == null)
			{
				// Create a child of the actual widget, for the actual view
				child = widget.AddChild(widget.Caption, typeof(BaseWidget), new KeyValuePair<string, string>[] { });
				ItemProperty.Set(child, PackageName, widget[PackageName]);

				CreatePlaylistItemsInput(child, InputItemType.YoutubeVideoPlaylistItems);
				SetPlaylistItemsWidgetProperties(child);
			}
			return widgetInput;
		}

		/// <summary>
		/// Same as CreateVideoInput, except the new child receives a rich-media playlist input
		/// through CreatePlaylistInput, which can add a further child below it.
		/// </summary>
		private static DataProviderInput CreateRichMediaVideoInput(ApplicationItem widget)
		{
			DataProviderInput widgetInput = DataProviderInput.Create(widget, widget.Caption, VideoFullLoadInput, InputItemType.YoutubeVideoInput, VideoServerWidget, ValueConverter.ToKey(VideoInputDefinition),
										Providers.DataProviderMethod.GET);
			if (widgetInput == null)
			{
				Logger.Error("Critical error: No YouTube input could be found (getDataProviderInputWidget), YouTube widget will no work correctly.");
				return null;
			}
			ApplicationItem child = widget.Children.FirstOrDefault(x => string.Equals(x.WidgetId, YoutubeRegularWidget, StringComparison.OrdinalIgnoreCase));
			if (child == null)
			{
				// Create a child of the actual widget, for the actual view
				child = widget.AddChild(widget.Caption, typeof(BaseWidget), new KeyValuePair<string, string>[] { });
				ItemProperty.Set(child, PackageName, widget[PackageName]);

				CreatePlaylistInput(child, InputItemType.YoutubeRichMediaVideoPlaylist);
				SetPlaylistWidgetProperties(child);
			}
			return widgetInput;
		}

		private static void CreateShortLinkInput(ApplicationItem widget)
		{
			DataProviderInput widgetInput = DataProviderInput.Create(widget, widget.Caption, ShortLinkFullLoadInput, InputItemType.YoutubeShortLinkInput, ShortLinkServerWidget, ValueConverter.ToKey(ShortLinkInputDefinition),
										Providers.DataProviderMethod.GET);
			if (widgetInput == null)
			{
				Logger.Error("Critical error: No YouTube input could be found (getDataProviderInputWidget), YouTube widget will no work correctly.");
				return;
			}

			// The short-link id is passed as the ItemId parameter, falling back to an empty
			// string.
			widgetInput.SetParameterValue(ParameterName.ItemId, widget[YouTubeParameter.ShortLinkId] ?? string.Empty);

			ApplicationItem child = widget.Children.FirstOrDefault(x => string.Equals(x.WidgetId, MasterScreen, StringComparison.OrdinalIgnoreCase));
			if (child == null)
			{
				// Create a child of the actual widget, for the actual view
				child = widget.AddChild(widget.Caption, typeof(DynamicWidget), new KeyValuePair<string, string>[] { });
				ItemProperty.Set(child, PackageName, widget[PackageName]);

				SetShortLinkViewProperties(child);
			}
		}

		#region Set Widget properties
		/// <summary>
		/// The widget property setters share the same shape: each makes the item a non-client-only
		/// BaseWidget with WidgetId YoutubeRegularWidget. They differ in the translated display
		/// name, and the short-link setter also clears the pending-full-load flag.
		/// </summary>
		private static void SetPlaylistWidgetProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.MobileWidgetCategory] = MobileWidgetCategoryValue;
			widget[PropertyParameter.MobileWidgetIdName] = Localizer.Translate(YoutubePlaylistWidgetName);
			widget.WidgetId = YoutubeRegularWidget;
			widget.Widget = BaseWidgetName;
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(BaseWidget);
		}

		private static void SetRegularWidgetProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.MobileWidgetCategory] = MobileWidgetCategoryValue;
			widget[PropertyParameter.MobileWidgetIdName] = Localizer.Translate(YoutubeRegularWidgetName);
			widget.WidgetId = YoutubeRegularWidget;
			widget.Widget = BaseWidgetName;
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(BaseWidget);
		}

		private static void SetPlaylistItemsWidgetProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.MobileWidgetCategory] = MobileWidgetCategoryValue;
			widget[PropertyParameter.MobileWidgetIdName] = Localizer.Translate(YoutubePlaylistItemsWidgetName);
			widget.WidgetId = YoutubeRegularWidget;
			widget.Widget = BaseWidgetName;
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(BaseWidget);
		}

		/// <summary>
		/// The view setters make an item a DynamicWidget with WidgetId MasterScreen and store which
		/// dynamic view id it shows.
		/// </summary>
		private static void SetPlaylistItemsViewProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.DynamicViewIdName] = Localizer.Translate(YoutubePlaylistItemsViewName);
			widget.WidgetId = MasterScreen;
			widget.Widget = DynamicViewWidget;
			widget.IsClientOnly = false;
			ItemProperty.Set(widget, DynamicViewWidgetIdProperty, PlaylistItemsDynamicViewId);
			widget.ControllerType = typeof(DynamicWidget);
		}

		private static void SetVideoWidgetProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.MobileWidgetCategory] = MobileWidgetCategoryValue;
			widget[PropertyParameter.MobileWidgetIdName] = Localizer.Translate(YoutubeVideoWidgetName);
			widget.WidgetId = YoutubeRegularWidget;
			widget.Widget = BaseWidgetName;
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(BaseWidget);
		}

		private static void SetPlaylistViewProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.DynamicViewIdName] = Localizer.Translate(YoutubePlaylistViewName);
			widget.WidgetId = MasterScreen;
			widget.Widget = DynamicViewWidget;
			ItemProperty.Set(widget, DynamicViewWidgetIdProperty, PlaylistDynamicViewId);
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(DynamicWidget);
		}

		private static void SetShortLinkWidgetProperties(ApplicationItem widget)
		{
			// The pending-full-load flag is stored as the text of bool.FalseString.
			widget[PropertyParameter.MobileWidgetLoadPendingFullLoadBool] = bool.FalseString;
			widget[PropertyParameter.MobileWidgetCategory] = MobileWidgetCategoryValue;
			widget[PropertyParameter.MobileWidgetIdName] = Localizer.Translate(YoutubeShortLinkWidgetName);
			widget.WidgetId = YoutubeRegularWidget;
			widget.Widget = BaseWidgetName;
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(BaseWidget);
		}

		private static void SetShortLinkViewProperties(ApplicationItem widget)
		{
			widget[PropertyParameter.DynamicViewIdName] = Localizer.Translate(YoutubeShortLinkViewName);
			widget.WidgetId = MasterScreen;
			widget.Widget = DynamicViewWidget;
			ItemProperty.Set(widget, DynamicViewWidgetIdProperty, ShortLinkDynamicViewId);
			widget.IsClientOnly = false;
			widget.ControllerType = typeof(DynamicWidget);
		}

		#endregion

		/// <summary>
		/// Public entry point that forwards to the protected InitializeWidget.
		/// </summary>
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			InitializeWidget(applicationItem);
		}
	}
}
