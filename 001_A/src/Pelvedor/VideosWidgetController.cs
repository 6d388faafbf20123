/*
 * Rewrites a videos widget's application item before it is shown. The configured URL is sorted
 * into a single YouTube video, a YouTube playlist page or a Vimeo video, an id is taken from it,
 * and inline GET webservices plus template or webservice child widgets are attached to show that
 * content. Each Create...Webservice helper adds a child only when no child with the matching
 * widget id exists yet, so running again does not stack children. The Configure... helpers then
 * overwrite the item's widget id, widget name, controller type and template or caption path.
 */
using System;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal sealed class VideosWidgetController : TemplateConfigWidgetController
	{
		/// <summary>
		/// Keys, widget ids and resource paths shared by the helpers; the widget id constants are
		/// compared case-insensitively with item and child WidgetIds.
		/// </summary>
		private const string VideosWidgetId = "[VideosWidget.WidgetId]";
		private const string IdParameter = "[VideosWidget.IdParameter]";
		private const string VideoIdParameter = "[VideosWidget.VideoIdParameter]";
		private const string PlaylistItemsInputPath = "[VideosWidget.PlaylistItemsInputPath]";
		private const string PlaylistIdParameter = "[VideosWidget.PlaylistIdParameter]";
		private const string InheritedValueKey = "[VideosWidget.InheritedValueKey]";
		private const string PlaylistItemWebservice = "[VideosWidget.PlaylistItemWebservice]";
		private const string PlaylistItemInputPath = "[VideosWidget.PlaylistItemInputPath]";
		private const string PlaylistItemResponsePath = "[VideosWidget.PlaylistItemResponsePath]";
		private const string PlaylistItemAddress = "[VideosWidget.PlaylistItemAddress]";
		private const string WidgetVersionKey = "[VideosWidget.WidgetVersionKey]";
		private const string WidgetVersion = "[VideosWidget.WidgetVersion]";
		private const string TemplateFileKey = "[VideosWidget.TemplateFileKey]";
		private const string TemplateConfigWidgetId = "[VideosWidget.TemplateConfigWidgetId]";
		private const string TemplateConfigWidget = "[VideosWidget.TemplateConfigWidget]";
		private const string CaptionResourceKey = "[VideosWidget.CaptionResourceKey]";
		private const string WebserviceWidgetId = "[VideosWidget.WebserviceWidgetId]";
		private const string GenericWebserviceWidget = "[VideosWidget.GenericWebserviceWidget]";
		private const string WebserviceNameKey = "[VideosWidget.WebserviceNameKey]";

		public VideosWidgetController()
		{
		}

		/// <summary>
		/// This constructor passes a JNI handle and its ownership mode to the base class, the form
		/// the Android runtime uses to wrap an existing Java object.
		/// </summary>
		public VideosWidgetController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		protected static void PreInitializeVideos(ApplicationItem applicationItem)
		{
			// The comparison ignores letter case; an item with any other widget id is left
			// untouched.
			if (string.Equals(applicationItem.WidgetId, VideosWidgetId, StringComparison.OrdinalIgnoreCase))
			{
				ConfigureVideoSource(applicationItem);
			}
		}

		private static void ConfigureVideoSource(ApplicationItem applicationItem)
		{
			// autoPlay only picks between the auto-play and normal chains for single YouTube
			// videos; playlist pages and Vimeo links ignore it.
			bool autoPlay = ValueConverter.ToBoolean(applicationItem["VideoAutoPlay"]);
			// A missing URL becomes an empty string, which matches none of the host checks, so the
			// item is left as it was.
			string videoUrl = ValueConverter.ToStringOrNull(applicationItem["[YoutubeWidget.Url]"]) ?? string.Empty;

			// A youtube.com playlist URL is left to the playlist check below, so the item is
			// configured only once.
			if ((videoUrl.Contains("youtube.com") || videoUrl.Contains("youtu.be")) && !videoUrl.Contains("youtube.com/playlist?"))
			{
				// new Uri throws UriFormatException for text with a host but no scheme, e.g.
				// "youtube.com/watch?v=abc".
				string[] segments = new Uri(videoUrl).Segments;
				string videoId = string.Empty;
				if (videoUrl.Contains("youtube.com"))
				{
					// The ID is taken from the "v" query value, else from the path segment that
					// follows "watch"; a short link takes its last path segment. If
					// there is no match, IndexOf returns -1, so segment 0 is used. Going past the
					// end throws.
					videoId = GetQueryValue(new Uri(videoUrl), "v") ?? segments[segments.IndexOf("watch", StringComparison.OrdinalIgnoreCase) + 1].Trim(new char[] { '/' });
				}
				else
				{
					videoId = segments[segments.Length - 1].Trim(new char[] { '/' });
				}

				bool usingPlaylist = false;
				// An id not starting with "PL" sets usingPlaylist and goes to the playlist-item
				// webservice; an id starting with "PL" reaches the last branch, where those two
				// characters are replaced by a prefix.
				if (!videoId.StartsWith("PL"))
				{
					usingPlaylist = true;
				}
				// Stored on the item because the webservice helpers read it back through
				// item["VideoId"].
				applicationItem["VideoId"] = videoId;

				if (autoPlay)
				{
					if (usingPlaylist)
					{
						// The IdParameter input is removed when present and VideoIdParameter is
						// set to the stored id, so the request is keyed by the video id.
						WSDescription webservice = CreateAutoPlayPlaylistItemWebservice(applicationItem);
						WSInputParameter parameter = webservice.InputParameters.FirstOrDefault(p => p.Name == IdParameter);
						if (parameter != null)
						{
							webservice.InputParameters.Remove(parameter);
						}
						webservice.SetParameterValue(VideoIdParameter, applicationItem["VideoId"] ?? string.Empty);
						ConfigureVideoListTemplate(applicationItem);
					}
					else
					{
						// The item's own stored id goes to the playlist-name webservice, and the
						// item becomes a playlist-name template.
						CreatePlaylistNameWebservice(applicationItem, "[VideosWidget.PlaylistNameInputPath]");
						ConfigurePlaylistNameTemplate(applicationItem);
					}
				}
				else if (usingPlaylist)
				{
					// Same parameter handling as the auto-play branch, but this webservice's child
					// gets a playlist-items webservice instead of a playlist-name one.
					WSDescription webservice = CreatePlaylistItemWebservice(applicationItem);
					WSInputParameter parameter = webservice.InputParameters.FirstOrDefault(p => p.Name == IdParameter);
					if (parameter != null)
					{
						webservice.InputParameters.Remove(parameter);
					}
					webservice.SetParameterValue(VideoIdParameter, applicationItem["VideoId"] ?? string.Empty);
					ConfigureVideoListTemplate(applicationItem);
				}
				else
				{
					// Remove(0, 2) drops the leading "PL": "PLxyz" becomes "xyz" before the prefix
					// is put in front.
					string playlistId = string.Concat("[VideosWidget.PlaylistIdPrefix]", applicationItem["VideoId"].Remove(0, 2));
					// The playlist id is added as a new input parameter, while the single-video
					// branches set an existing one by name.
					CreatePlaylistItemsWebservice(applicationItem, PlaylistItemsInputPath).AddInputParameter(PlaylistIdParameter, playlistId, true);
					ConfigurePlaylistItemsTemplate(applicationItem);
				}
			}

			// Playlist pages are excluded from the block above, so they are configured only here.
			if (videoUrl.Contains("youtube.com/playlist?"))
			{
				string[] segments = new Uri(videoUrl).Segments;
				string playlistId = GetQueryValue(new Uri(videoUrl), "list") ?? segments[segments.IndexOf("yoWidgetPlaylistId", StringComparison.OrdinalIgnoreCase) + 1].Trim(new char[] { '/' });
				applicationItem["Widget.PlaylistId"] = playlistId;
				CreatePlaylistItemsWebservice(applicationItem, PlaylistItemsInputPath).AddInputParameter(PlaylistIdParameter, applicationItem["Widget.PlaylistId"] ?? string.Empty, true);
				ConfigurePlaylistItemsTemplate(applicationItem);
			}

			// Checked apart from the YouTube blocks, so it runs on any URL that contains this
			// host.
			if (videoUrl.Contains("vimeo.com"))
			{
				string[] segments = new Uri(videoUrl).Segments;
				int videosIndex = segments.IndexOf("videos", StringComparison.OrdinalIgnoreCase);
				string videoId = (videosIndex >= 0 ? segments[videosIndex + 1] : segments[segments.Length - 1]).Trim(new char[] { '/' });
				applicationItem["Widget.VideoId"] = videoId;
				CreateRelatedVideosWebservice(applicationItem);
				ConfigureVideoTemplate(applicationItem);
			}
		}

		/// <summary>
		/// Splits the query on '&amp;' and each pair on the first '=' only, so a value holding '='
		/// stays whole. The first pair whose name matches without regard to case and whose value is
		/// not empty wins, and that value is percent-decoded. "?v=abc&amp;t=10" with name "v" gives
		/// "abc"; "?v=" or an empty query gives null.
		/// </summary>
		private static string GetQueryValue(Uri uri, string name)
		{
			foreach (string pair in uri.Query.TrimStart('?').Split('&'))
			{
				string[] parts = pair.Split(new char[] { '=' }, 2);
				if (parts.Length == 2 && string.Equals(parts[0], name, StringComparison.OrdinalIgnoreCase) && parts[1].Length > 0)
				{
					return Uri.UnescapeDataString(parts[1]);
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the playlist-name webservice with the item's VideoId. If the item has no
		/// template-config child, it adds one carrying the parent's inherited value and its own
		/// playlist-items webservice and template. Creation failure is logged and nothing else is
		/// done.
		/// </summary>
		private static void CreatePlaylistNameWebservice(ApplicationItem item, string inputPath = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
		{
			WSDescription ws = WSDescription.CreateInline(item, item.Caption, "[VideosWidget.PlaylistNameWebservice]", inputPath, "[VideosWidget.PlaylistNameResponsePath]", ValueConverter.ToUri("[VideosWidget.PlaylistNameAddress]"), DataProviderSettings.DataProviderMethod.GET);

			if (ws == null)
			{
				Logger.Error("Unable to create inline webservice for youtube playlist name.");
				return;
			}
			ws.SetParameterValue("[VideosWidget.PlaylistNameVideoIdParameter]", item["VideoId"] ?? string.Empty);

			// The child check makes repeated pre-initialization reuse the existing template child.
			ApplicationItem existingChild = item.Children.FirstOrDefault(i => string.Equals(i.WidgetId, TemplateConfigWidgetId, StringComparison.OrdinalIgnoreCase));
			if (existingChild == null)
			{
				// The child got through GetChild for this caption and controller type receives the
				// parent's inherited value.
				ApplicationItem widget = item.GetChild(item.Caption, typeof(TemplateConfigWidgetController));
				widget.SetProperty(InheritedValueKey, item[InheritedValueKey]);
				CreatePlaylistItemsWebservice(widget, PlaylistItemsInputPath);
				ConfigurePlaylistItemsTemplate(widget);
			}
		}

		/// <summary>
		/// WS.Path is written before creation, so it stays on the item even when creation fails.
		/// The method returns null after logging in that case, with no child added; otherwise it
		/// adds a generic webservice child for playlist items when none exists.
		/// </summary>
		private static WSDescription CreatePlaylistItemsWebservice(ApplicationItem item, string inputPath = "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml")
		{
			item["WS.Path"] = "[VideosWidget.WebservicePath]";
			WSDescription ws = WSDescription.CreateInline(item, item.Caption, "[VideosWidget.PlaylistItemsWebservice]", inputPath, "[VideosWidget.PlaylistItemsResponsePath]", ValueConverter.ToUri("[VideosWidget.PlaylistItemsAddress]"), DataProviderSettings.DataProviderMethod.GET);

			if (ws == null)
			{
				Logger.Error("Unable to create inline webservice for youtube playlist items.");
				return null;
			}

			ApplicationItem existingChild = item.Children.FirstOrDefault(i => string.Equals(i.WidgetId, WebserviceWidgetId, StringComparison.OrdinalIgnoreCase));
			if (existingChild == null)
			{
				ApplicationItem widget = item.GetChild(item.Caption, typeof(WebserviceWidgetController));
				widget.SetProperty(InheritedValueKey, item[InheritedValueKey]);
				ConfigurePlaylistItemsWebserviceWidget(widget);
			}

			return ws;
		}

		/// <summary>
		/// Builds the playlist-item webservice from the class constants; its template child gets a
		/// playlist-items webservice with its own input path.
		/// </summary>
		private static WSDescription CreatePlaylistItemWebservice(ApplicationItem item)
		{
			WSDescription ws = WSDescription.CreateInline(item, item.Caption, PlaylistItemWebservice, PlaylistItemInputPath, PlaylistItemResponsePath, ValueConverter.ToUri(PlaylistItemAddress), DataProviderSettings.DataProviderMethod.GET);

			if (ws == null)
			{
				Logger.Error("Unable to create inline webservice for youtube playlist name.");
				return null;
			}

			ApplicationItem existingChild = item.Children.FirstOrDefault(i => string.Equals(i.WidgetId, TemplateConfigWidgetId, StringComparison.OrdinalIgnoreCase));
			if (existingChild == null)
			{
				ApplicationItem widget = item.GetChild(item.Caption, typeof(TemplateConfigWidgetController));
				widget.SetProperty(InheritedValueKey, item[InheritedValueKey]);
				CreatePlaylistItemsWebservice(widget, "[VideosWidget.VideoPlaylistItemsInputPath]");
				ConfigurePlaylistItemsTemplate(widget);
			}

			return ws;
		}

		/// <summary>
		/// Creates the same webservice as CreatePlaylistItemWebservice; only the child differs,
		/// getting a playlist-name webservice and template.
		/// </summary>
		private static WSDescription CreateAutoPlayPlaylistItemWebservice(ApplicationItem item)
		{
			WSDescription ws = WSDescription.CreateInline(item, item.Caption, PlaylistItemWebservice, PlaylistItemInputPath, PlaylistItemResponsePath, ValueConverter.ToUri(PlaylistItemAddress), DataProviderSettings.DataProviderMethod.GET);

			if (ws == null)
			{
				Logger.Error("Unable to create inline webservice for youtube playlist name.");
				return null;
			}

			ApplicationItem existingChild = item.Children.FirstOrDefault(i => string.Equals(i.WidgetId, TemplateConfigWidgetId, StringComparison.OrdinalIgnoreCase));
			if (existingChild == null)
			{
				ApplicationItem widget = item.GetChild(item.Caption, typeof(TemplateConfigWidgetController));
				widget.SetProperty(InheritedValueKey, item[InheritedValueKey]);
				CreatePlaylistNameWebservice(widget, "[VideosWidget.AutoPlayPlaylistNameInputPath]");
				ConfigurePlaylistNameTemplate(widget);
			}

			return ws;
		}

		/// <summary>
		/// Binds IdParameter to Widget.VideoId, the key the Vimeo branch writes, and adds a
		/// related-videos webservice child when none exists.
		/// </summary>
		private static void CreateRelatedVideosWebservice(ApplicationItem item)
		{
			WSDescription ws = WSDescription.CreateInline(item, item.Caption, "[VideosWidget.RelatedVideosWebservice]", "[VideosWidget.RelatedVideosInputPath]", "[VideosWidget.RelatedVideosResponsePath]", ValueConverter.ToUri("[VideosWidget.RelatedVideosAddress]"), DataProviderSettings.DataProviderMethod.GET);

			if (ws == null)
			{
				Logger.Error("Unable to create inline webservice for youtube related videos.");
				return;
			}

			ws.SetParameterValue(IdParameter, item["Widget.VideoId"] ?? string.Empty);

			ApplicationItem existingChild = item.Children.FirstOrDefault(i => string.Equals(i.WidgetId, WebserviceWidgetId, StringComparison.OrdinalIgnoreCase));
			if (existingChild == null)
			{
				ApplicationItem widget = item.GetChild(item.Caption, typeof(WebserviceWidgetController));
				widget.SetProperty(InheritedValueKey, item[InheritedValueKey]);
				ConfigureRelatedVideosWebserviceWidget(widget);
			}
		}

		/// <summary>
		/// Each Configure...Template helper stamps the widget version and a template path resolved
		/// by WidgetResources, then switches the item to the template-config widget and controller;
		/// they differ only in the template resource.
		/// </summary>
		private static void ConfigurePlaylistNameTemplate(ApplicationItem item)
		{
			item[WidgetVersionKey] = WidgetVersion;
			item[TemplateFileKey] = WidgetResources.GetPath("[VideosWidget.PlaylistNameTemplate]");
			item.WidgetId = TemplateConfigWidgetId;
			item.Widget = TemplateConfigWidget;
			item.IsClientOnly = false;
			item.ControllerType = typeof(TemplateConfigWidgetController);
		}

		private static void ConfigureLegacyPlaylistTemplate(ApplicationItem item)
		{
			item[WidgetVersionKey] = WidgetVersion;
			item[TemplateFileKey] = WidgetResources.GetPath("[VideosWidget.LegacyPlaylistTemplate]");
			item.WidgetId = TemplateConfigWidgetId;
			item.Widget = TemplateConfigWidget;
			item.IsClientOnly = false;
			item.ControllerType = typeof(TemplateConfigWidgetController);
		}

		private static void ConfigurePlaylistItemsTemplate(ApplicationItem item)
		{
			item[WidgetVersionKey] = WidgetVersion;
			item[TemplateFileKey] = WidgetResources.GetPath("[VideosWidget.PlaylistItemsTemplate]");
			item.WidgetId = TemplateConfigWidgetId;
			item.Widget = TemplateConfigWidget;
			item.IsClientOnly = false;
			item.ControllerType = typeof(TemplateConfigWidgetController);
		}

		/// <summary>
		/// The ...WebserviceWidget helpers instead set a caption path and the name of the
		/// webservice to show, and switch the item to the generic webservice widget and controller.
		/// </summary>
		private static void ConfigurePlaylistItemsWebserviceWidget(ApplicationItem item)
		{
			item[CaptionResourceKey] = WidgetResources.GetPath("[VideosWidget.PlaylistItemsCaption]");
			item.WidgetId = WebserviceWidgetId;
			item.Widget = GenericWebserviceWidget;
			item.IsClientOnly = false;
			item.SetProperty(WebserviceNameKey, "[VideosWidget.PlaylistItemsWebserviceName]");
			item.ControllerType = typeof(WebserviceWidgetController);
		}

		private static void ConfigureVideoListTemplate(ApplicationItem item)
		{
			item[WidgetVersionKey] = WidgetVersion;
			item[TemplateFileKey] = WidgetResources.GetPath("[VideosWidget.VideoListTemplate]");
			item.WidgetId = TemplateConfigWidgetId;
			item.Widget = TemplateConfigWidget;
			item.IsClientOnly = false;
			item.ControllerType = typeof(TemplateConfigWidgetController);
		}

		private static void ConfigurePlaylistNameWebserviceWidget(ApplicationItem item)
		{
			item[CaptionResourceKey] = WidgetResources.GetPath("[VideosWidget.PlaylistNameCaption]");
			item.WidgetId = WebserviceWidgetId;
			item.Widget = GenericWebserviceWidget;
			item.SetProperty(WebserviceNameKey, "[VideosWidget.PlaylistNameWebserviceName]");
			item.IsClientOnly = false;
			item.ControllerType = typeof(WebserviceWidgetController);
		}

		private static void ConfigureVideoTemplate(ApplicationItem item)
		{
			// This template alone also writes a flag, false.ToString(), which is the string
			// "False".
			item["[VideosWidget.VideoIsContainedKey]"] = false.ToString();
			item[WidgetVersionKey] = WidgetVersion;
			item[TemplateFileKey] = WidgetResources.GetPath("[VideosWidget.VideoTemplate]");
			item.WidgetId = TemplateConfigWidgetId;
			item.Widget = TemplateConfigWidget;
			item.IsClientOnly = false;
			item.ControllerType = typeof(TemplateConfigWidgetController);
		}

		private static void ConfigureRelatedVideosWebserviceWidget(ApplicationItem item)
		{
			item[CaptionResourceKey] = WidgetResources.GetPath("[VideosWidget.RelatedVideosCaption]");
			item.WidgetId = WebserviceWidgetId;
			item.Widget = GenericWebserviceWidget;
			item.SetProperty(WebserviceNameKey, "[VideosWidget.RelatedVideosWebserviceName]");
			item.IsClientOnly = false;
			item.ControllerType = typeof(WebserviceWidgetController);
		}

		/// <summary>
		/// Public entry point; it hands the item to PreInitializeVideos, which filters by widget
		/// id.
		/// </summary>
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			PreInitializeVideos(applicationItem);
		}
	}
}
