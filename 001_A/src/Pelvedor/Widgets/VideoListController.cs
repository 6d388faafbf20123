/*
 * Prepares an application item for a video widget before it is built: when the item's WidgetId
 * matches the one SetupWebService checks, the configured url decides which YouTube webservice is
 * attached and which list or detail template the item gets. Each Setup…Webservice method creates
 * an AMWebservice from bundled input and output definitions and adds a child item with its own
 * webservice and template when none exists yet, so one call can build a chain of nested items.
 * Values read from the url are kept in item properties whose names start with "__" and read back
 * by the setup methods.
 */
using Pelvedor.DataModel;
using Android.Content.Res;
using Android.Runtime;
using static Pelvedor.Environment;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Widgets.DataList;
using MitaDex;
using Foundation;
using Java.Lang;
using Java.Util.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Preserve keeps every member of this class from being removed by the linker.
	/// </summary>
	[Preserve(AllMembers=true)]
	class VideoListController : DLController
	{
		public VideoListController()
		{
		}

		/// <summary>
		/// Constructor used when the Android runtime wraps an existing Java object; the handle and
		/// its ownership are passed to the base.
		/// </summary>
		public VideoListController(IntPtr ptr, JniHandleOwnership owner)
		   : base(ptr, owner)
		{
		}

		protected static void SetupWebService(ApplicationItem applicationItem)
		{
			// Only the one widget id checked here triggers any setup; every other item passes
			// through unchanged.
			if (string.Equals("B5E21D3F-132E-45E5-B724-A0DA0291289A", applicationItem.WidgetId, StringComparison.OrdinalIgnoreCase))
			{
				HandleYoutubeDatasource(applicationItem);
			}
		}

		static void HandleYoutubeDatasource(ApplicationItem applicationItem)
		{
			// The url defaults to empty so the Contains checks below don't throw on a missing
			// value; the three url checks are independent, so a url matching more than one runs
			// each matching setup.
			var grouped = Global.DBBool(applicationItem["groupbyplaylist"]);
			var url = Global.DBString(applicationItem["url"]) ?? string.Empty;


			if (url.Contains("api/users/") || url.Contains("/user/"))
			{
				// For a path /api/users/UCabc/, Uri.Segments gives "/", "api/", "users/",
				// "UCabc/"; the segment after "users/" is "UCabc/", trimmed to "UCabc". A "/user/"
				// url is read the same way after "user/".
				var uri = new Uri(url);
				var segments = uri.Segments;
				var userName = string.Empty;
				if (url.Contains("api/users/"))
				{
					userName = segments[segments.IndexOf("users/", StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
				}
				else
				{
					userName = segments[segments.IndexOf("user/", StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
				}
				var isUserName = false;

				// A value starting with "UC" is taken as a channel id and any other as a user
				// name, e.g. "UCabc" is an id and "someone" a name; the check is case-sensitive.
				if (!userName.StartsWith("UC"))
				{
					isUserName = true;
				}
				// Kept on the item for the setup methods: SetupYoutubePlaylistWebservice sends it
				// as channelId, and the user-name branches send it as forUsername.
				applicationItem["__users"] = userName;

				// Grouped with a user name gives a channels request by name whose child lists
				// playlists; grouped with an id gives a playlists request for that channel whose
				// child lists the playlist items.
				if (grouped)
				{
					if (isUserName)
					{
						// The service is null when its definition can't be loaded; the
						// null-conditional calls then skip the parameter changes, but the template
						// is still applied.
						var uploadsDataSource = SetupYoutubeUploadsWebservice(applicationItem);
						// The "id" input parameter is removed and "forUsername" is set in its
						// place, so the request is made by name.
						var param = uploadsDataSource?.InputParameters.FirstOrDefault(x => x.Name == "id");
						if (param != null)
						{
							uploadsDataSource.InputParameters.Remove(param);
						}
						uploadsDataSource?.SetParameterValue("forUsername", applicationItem["__users"] ?? string.Empty);
						SetupYoutubeChannelTemplate(applicationItem);
					}
					else
					{
						SetupYoutubePlaylistWebservice(applicationItem);
						SetupYoutubePlaylistTemplate(applicationItem);
					}
				}
				else
				{
					if (isUserName)
					{
						// Ungrouped with a user name: a channels request by name, whose child
						// lists playlist items through the channel input definition.
						var channelDataSource = SetupYoutubeChannelWebservice(applicationItem);
						var param = channelDataSource?.InputParameters.FirstOrDefault(x => x.Name == "id");
						if (param != null)
						{
							channelDataSource.InputParameters.Remove(param);
						}
						channelDataSource?.SetParameterValue("forUsername", applicationItem["__users"] ?? string.Empty);
						SetupYoutubeChannelTemplate(applicationItem);
					}
					else
					{
						// Ungrouped with an id: the first two characters are replaced by "UU",
						// e.g. "UCabc" becomes "UUabc", and that playlist's items are listed on
						// the item itself.
						var playlistId = "UU" + applicationItem["__users"].Remove(0, 2);
						var playListItemsDataSource = SetupYoutubePlaylistItemsWebservice(applicationItem);
						playListItemsDataSource?.SetParameterValue("playlistId", playlistId,  true);
						SetupYoutubePlaylistItemsTemplate(applicationItem);
					}
				}
			}
			if (url.Contains("api/playlists/"))
			{
				var uri = new Uri(url);
				var segments = uri.Segments;
				// The segment after "playlists/" is taken as the playlist id, e.g. path
				// /api/playlists/PLxyz gives "PLxyz"; it is stored in "__playlistid" and sent as
				// playlistId.
				var playlistId = segments[segments.IndexOf("playlists/", StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
				applicationItem["__playlistid"] = playlistId;
				var dataSource = SetupYoutubePlaylistItemsWebservice(applicationItem);
				dataSource?.SetParameterValue("playlistId", applicationItem["__playlistid"] ?? string.Empty, true);
				SetupYoutubePlaylistItemsTemplate(applicationItem);
			}

			if (url.Contains("api/videos/"))
			{
				var uri = new Uri(url);
				var segments = uri.Segments;
				// The segment after "videos/" is stored in "__videoid", which
				// SetupYoutubeVideoWebservice sends as the "id" parameter.
				var videoId = segments[segments.IndexOf("videos/", StringComparison.OrdinalIgnoreCase) + 1].Trim('/');
				applicationItem["__videoid"] = videoId;
				SetupYoutubeVideoWebservice(applicationItem);
				SetupYoutubeVideoTemplate(applicationItem);
			}
		}

		/// <summary>
		/// Attaches a playlists webservice to the item and sends "__users" as channelId, or an
		/// empty value when the item has none. inputDefinition lets the channel chain pass its own
		/// input file. The new child gets a playlist items service, its own detail child and the
		/// list template.
		/// </summary>
		static void SetupYoutubePlaylistWebservice(ApplicationItem applicationItem, string inputDefinition = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
		{
			//https://www.googleapis.com/youtube/v3/playlists

			var dataSource = AMWebservice.FromDefinitionForApplicationItem
			  (
				applicationItem,
				applicationItem.Caption,
				"https://www.googleapis.com/youtube/v3/playlists",
				inputDefinition,
				"Widgets/Videos/Definitions/YoutubePlaylistOutput.xml",
				"6983e6fa-fa29-4af3-9e8f-20eba1419f26".DBGuid(),
				 DataProviderMethod.GET
			  );

			// When the definition can't be loaded nothing else is set on the item, not even the
			// child.
			if (dataSource == null)
			{
				Log.Info("Could not create the Youtube Playlist Web Service");
				return;
			}
			dataSource.SetParameterValue("channelId", applicationItem["__users"] ?? string.Empty);
			// A new child gets this WidgetId from SetupYoutubePlaylistItemsTemplate below, so a
			// second call on the same item finds it and adds nothing.
			var cmsList = applicationItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, "8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase));
			if (cmsList == null)
			{
				cmsList = applicationItem.CreateChild(applicationItem.Caption, typeof(DLController));
				// The child copies the parent's sharing setting, as every child created in this
				// class does.
				cmsList.AddProperty(ApplicationItemExtensions.IsSharingEnabledProperty, applicationItem[ApplicationItemExtensions.IsSharingEnabledProperty]);
				SetupYoutubePlaylistItemsWebservice(cmsList, "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml");
				SetupYoutubePlaylistItemsTemplate(cmsList);
			}

		}

		/// <summary>
		/// Sets a filter that hides items without a default thumbnail, then adds a detail child
		/// once. Returns null when the definition cannot be loaded; callers allow for that.
		/// </summary>
		static AMWebservice SetupYoutubePlaylistItemsWebservice(ApplicationItem applicationItem, string inputXml = "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml")
		{
			// The filter is set before the service is created, so it stays on the item even when
			// creation fails and null is returned.
			applicationItem[ApplicationItemExtensions.FilterExpressionProperty] = "snippet.thumbnails.default.url != \"\"";
			var dataSource = AMWebservice.FromDefinitionForApplicationItem
			   (
				 applicationItem,
				 applicationItem.Caption,
				 "https://www.googleapis.com/youtube/v3/playlistItems",
				 inputXml,
				 "Widgets/Videos/Definitions/YoutubePlaylistItemsOutput.xml",
				 "8dede717-f17e-4779-8d12-30a4142cfb15".DBGuid(),
				  DataProviderMethod.GET
			   );


			if (dataSource == null)
			{
				Log.Info("Could not create the Youtube Playlist Items Web Service");
				return null;
			}

			// A detail child is added only when no child has the WidgetId that
			// SetupYoutubePlaylistItemDetailTemplate assigns.
			var cmsDetail = applicationItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, "C6780B44-BA46-48A3-9FBE-D5221947F097", StringComparison.OrdinalIgnoreCase));
			if (cmsDetail == null)
			{
				cmsDetail = applicationItem.CreateChild(applicationItem.Caption, typeof(DLDetailController));
				cmsDetail.AddProperty(ApplicationItemExtensions.IsSharingEnabledProperty, applicationItem[ApplicationItemExtensions.IsSharingEnabledProperty]);
				SetupYoutubePlaylistItemDetailTemplate(cmsDetail);
			}

			return dataSource;
		}


		/// <summary>
		/// Creates the channels webservice and, when missing, a list child whose playlist items use
		/// the channel-specific input. It sets no parameters on the service; callers do that.
		/// </summary>
		static AMWebservice SetupYoutubeChannelWebservice(ApplicationItem applicationItem)
		{
			//https://www.googleapis.com/youtube/v3/channels
			var dataSource = AMWebservice.FromDefinitionForApplicationItem
			  (
				applicationItem,
				applicationItem.Caption,
				"https://www.googleapis.com/youtube/v3/channels",
				"Widgets/Videos/Definitions/YoutubeChannelInput.xml",
				"Widgets/Videos/Definitions/YoutubeChannelOutput.xml",
				"0a72ead6-9be9-43e0-aea0-3cbae0cd4cb3".DBGuid(),
				 DataProviderMethod.GET
			  );
			if (dataSource == null)
			{
				Log.Info("Could not create the Youtube Channel Web Service");
				return null;
			}


			var cmsList = applicationItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, "8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase));
			if (cmsList == null)
			{
				cmsList = applicationItem.CreateChild(applicationItem.Caption, typeof(DLController));
				cmsList.AddProperty(ApplicationItemExtensions.IsSharingEnabledProperty, applicationItem[ApplicationItemExtensions.IsSharingEnabledProperty]);
				SetupYoutubePlaylistItemsWebservice(cmsList, inputXml: "Widgets/Videos/Definitions/YoutubePlaylistItemsForChannelInput.xml");
				SetupYoutubePlaylistItemsTemplate(cmsList);
			}

			return dataSource;
		}

		/// <summary>
		/// Same channels request and definitions as SetupYoutubeChannelWebservice, but the child
		/// lists playlists instead of playlist items, giving four levels: this item, a playlists
		/// child, a playlist items grandchild and a detail item below that.
		/// </summary>
		static AMWebservice SetupYoutubeUploadsWebservice(ApplicationItem applicationItem)
		{
			//https://www.googleapis.com/youtube/v3/channels
			var dataSource = AMWebservice.FromDefinitionForApplicationItem
			  (
				applicationItem,
				applicationItem.Caption,
				"https://www.googleapis.com/youtube/v3/channels",
				"Widgets/Videos/Definitions/YoutubeChannelInput.xml",
				"Widgets/Videos/Definitions/YoutubeChannelOutput.xml",
				"0a72ead6-9be9-43e0-aea0-3cbae0cd4cb3".DBGuid(),
				 DataProviderMethod.GET
			  );
			if (dataSource == null)
			{
				Log.Info("Could not create the Youtube Channel Web Service");
				return null;
			}


			var cmsList = applicationItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, "8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase));
			if (cmsList == null)
			{
				cmsList = applicationItem.CreateChild(applicationItem.Caption, typeof(DLController));
				cmsList.AddProperty(ApplicationItemExtensions.IsSharingEnabledProperty, applicationItem[ApplicationItemExtensions.IsSharingEnabledProperty]);
				SetupYoutubePlaylistWebservice(cmsList, "Widgets/Videos/Definitions/YoutubePlaylistForChannelInput.xml");
				SetupYoutubePlaylistTemplate(cmsList);
			}

			return dataSource;
		}

		/// <summary>
		/// Creates the videos webservice, sends "__videoid" as its id (empty when unset), and adds
		/// a detail child with the single-video detail template when none exists.
		/// </summary>
		static void SetupYoutubeVideoWebservice(ApplicationItem applicationItem)
		{
			var dataSource = AMWebservice.FromDefinitionForApplicationItem
			  (
				applicationItem,
				applicationItem.Caption,
				"https://www.googleapis.com/youtube/v3/videos",
				"Widgets/Videos/Definitions/YoutubeVideoInput.xml",
				"Widgets/Videos/Definitions/YoutubeVideoOutput.xml",
				"a531d365-af5d-45cc-8f21-766da1244557".DBGuid(),
				 DataProviderMethod.GET
			  );
			if (dataSource == null)
			{
				Log.Info("Could not create the Youtube Detail Web Service");
				return;
			}

			dataSource.SetParameterValue("id", applicationItem["__videoid"] ?? string.Empty);

			var cmsDetail = applicationItem.Children.FirstOrDefault(item => string.Equals(item.WidgetId, "C6780B44-BA46-48A3-9FBE-D5221947F097", StringComparison.OrdinalIgnoreCase));
			if (cmsDetail == null)
			{
				cmsDetail = applicationItem.CreateChild(applicationItem.Caption, typeof(DLDetailController));
				cmsDetail.AddProperty(ApplicationItemExtensions.IsSharingEnabledProperty, applicationItem[ApplicationItemExtensions.IsSharingEnabledProperty]);
				SetupYoutubeVideoDetailTemplate(cmsDetail);
			}
		}

		/// <summary>
		/// Turns the item itself into a one-column list; WidgetId and ControllerType are replaced,
		/// so after this the item no longer matches the id SetupWebService checks.
		/// </summary>
		static void SetupYoutubePlaylistTemplate(ApplicationItem applicationItem)
		{
			applicationItem[ApplicationItemExtensions.ColumnProperty] = "1";
			applicationItem[ApplicationItemExtensions.ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/YoutubePlaylist.xml");
			applicationItem.WidgetId = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			applicationItem.Widget = "Lijst";
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLController);
		}

		/// <summary>
		/// Same settings as the playlist template, with the Vimeo channel list layout.
		/// </summary>
		static void SetupVimeoPlaylistTemplate(ApplicationItem applicationItem)
		{
			applicationItem[ApplicationItemExtensions.ColumnProperty] = "1";
			applicationItem[ApplicationItemExtensions.ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/VimeoChannelList.xml");
			applicationItem.WidgetId = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			applicationItem.Widget = "Lijst";
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLController);
		}

		/// <summary>
		/// Same settings as the playlist template, with the playlist items layout; this WidgetId is
		/// the one the child lookups search for.
		/// </summary>
		static void SetupYoutubePlaylistItemsTemplate(ApplicationItem applicationItem)
		{
			applicationItem[ApplicationItemExtensions.ColumnProperty] = "1";
			applicationItem[ApplicationItemExtensions.ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/YoutubePlaylistItems.xml");
			applicationItem.WidgetId = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			applicationItem.Widget = "Lijst";
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLController);
		}

		/// <summary>
		/// Detail templates write the "Template" key instead of the item template property and set
		/// no column count; the share text joins the title and the playlist item's video id.
		/// </summary>
		static void SetupYoutubePlaylistItemDetailTemplate(ApplicationItem applicationItem)
		{
			applicationItem["Template"] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/YoutubeVideoDetail.xml");
			applicationItem.WidgetId = "C6780B44-BA46-48A3-9FBE-D5221947F097";
			applicationItem.Widget = "LijstDetail";
			applicationItem.IsClientOnly = false;
			// NOTE: add share template because youtube items don't have a html field
			applicationItem.AddProperty("ShareTemplate", "{data:snippet.title} https://www.youtube.com/watch?v={data:snippet.resourceId.videoId}");
			applicationItem.ControllerType = typeof(DLDetailController);
		}

		static void SetupYoutubeChannelTemplate(ApplicationItem applicationItem)
		{
			applicationItem[ApplicationItemExtensions.ColumnProperty] = "1";
			applicationItem[ApplicationItemExtensions.ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/YoutubeChannelList.xml");
			applicationItem.WidgetId = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			applicationItem.Widget = "Lijst";
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLController);
		}

		/// <summary>
		/// Configures the item as a "LijstDetail" item with DLDetailController, the Vimeo detail
		/// template and a share text built from the item's title and video id.
		/// </summary>
		static void SetupVimeoPlaylistItemsTemplate(ApplicationItem applicationItem)
		{
			applicationItem["Template"] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/VimeoVideoDetail.xml");
			applicationItem.WidgetId = "C6780B44-BA46-48A3-9FBE-D5221947F097";
			applicationItem.Widget = "LijstDetail";
			// NOTE: add share template because vimeo items don't have a html field
			applicationItem.AddProperty("ShareTemplate", "{data:snippet.title} https://player.vimeo.com/video/{data:contentDetails.videoId}");
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLDetailController);
		}

		/// <summary>
		/// A list for a single video; SkipListWithOneItem is stored as the string "False", as
		/// false.ToString() gives.
		/// </summary>
		static void SetupYoutubeVideoTemplate(ApplicationItem applicationItem)
		{
			applicationItem[ApplicationItemExtensions.SkipListWithOneItemProperty] = false.ToString();
			applicationItem[ApplicationItemExtensions.ColumnProperty] = "1";
			applicationItem[ApplicationItemExtensions.ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/YoutubeVideoList.xml");
			applicationItem.WidgetId = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			applicationItem.Widget = "Lijst";
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLController);
		}

		static void SetupYoutubeVideoDetailTemplate(ApplicationItem applicationItem)
		{
			// Differs from the playlist item detail in its template file and in taking the video
			// id for the share text from id1.
			applicationItem["Template"] = FileManager.ReadResourceAsString("Widgets/Videos/Templates/YoutubeSingleVideoDetail.xml");
			applicationItem.WidgetId = "C6780B44-BA46-48A3-9FBE-D5221947F097";
			applicationItem.Widget = "LijstDetail";
			// NOTE: add share template because youtube items don't have a html field
			applicationItem.AddProperty("ShareTemplate", "{data:snippet.title} https://www.youtube.com/watch?v={data:id1}");
			applicationItem.IsClientOnly = false;
			applicationItem.ControllerType = typeof(DLDetailController);
		}

		/// <summary>
		/// Called with the item before the widget is built; it forwards to SetupWebService, which
		/// changes the item only for the one WidgetId it checks.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			SetupWebService(applicationItem);
		}


	}
}
