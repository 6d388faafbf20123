/*
 * Defines data-contract shapes for Instagram API JSON responses, covering media posts with their
 * user, caption, likes, comments and image sizes, and flattens a parsed media response into
 * CMSListContent items. The media root object holds pagination, meta and a list of InstagramData.
 * ToCMSItems walks that list in order and builds one list item for each entry. Every type is
 * marked Preserve(AllMembers = true) so the Xamarin linker keeps the properties that the
 * serializer sets by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    [DataContract]
    [Preserve(AllMembers = true)]
    [Serializable]
    class InstagramLikeData
    {
        [DataMember(Name = "username")]
        public string username { get; set; }
        [DataMember(Name = "profile_picture")]
        public string profile_picture { get; set; }
        [DataMember(Name = "id")]
        public string id { get; set; }
        [DataMember(Name = "full_name")]
        public string full_name { get; set; }
    }

    [DataContract(Name = "Likes")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class InstagramLikes
    {
        [DataMember(Name = "count")]
        public int count { get; set; }
        [DataMember(Name = "data")]
        public List<InstagramLikeData> data { get; set; }
        /// <summary>
        /// These two carry no DataMember, and a data-contract serializer reads only members that
        /// do, so after deserialization they stay false.
        /// </summary>
        public bool can_like { get; set; }
        public bool user_likes { get; set; }
    }


    [DataContract(Name = "LowResolution")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class ImagesRes
    {

        /// <summary>
        /// With no Name given, the property name is the JSON key, so url, width and height must
        /// match the response keys exactly, including case.
        /// </summary>
        [DataMember()]
        public string url { get; set; }
        [DataMember]
        public int width { get; set; }

        [DataMember]
        public int height { get; set; }
    }

    [DataContract(Name = "Thumbnail")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class Thumbnail
    {

        [DataMember()]
        public string url { get; set; }
        [DataMember]
        public int width { get; set; }

        [DataMember]
        public int height { get; set; }
    }

    [DataContract(Name = "StandardResolution")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class StandardResolution
    {

        [DataMember()]
        public string url { get; set; }
        [DataMember]
        public int width { get; set; }

        [DataMember]
        public int height { get; set; }
    }

    [DataContract(Name = "Images")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class Images
    {
        /// <summary>
        /// All three sizes are typed as ImagesRes, not as the Thumbnail or StandardResolution
        /// classes, and each gives a url, width and height.
        /// </summary>
        [DataMember(Name = "low_resolution")]
        public ImagesRes low_resolution { get; set; }

        [DataMember(Name = "thumbnail")]
        public ImagesRes thumbnail { get; set; }

        [DataMember(Name = "standard_resolution")]
        public ImagesRes standard_resolution { get; set; }
    }


    [DataContract(Name = "From")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class From
    {

        [DataMember]
        public string username { get; set; }

        [DataMember]
        public string profile_picture { get; set; }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string full_name { get; set; }
    }

    [DataContract(Name = "Caption")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class Caption
    {

        [DataMember()]
        public string created_time { get; set; }

        [DataMember]
        public string text { get; set; }

        [DataMember]
        public From from { get; set; }

        [DataMember]
        public string id { get; set; }
    }
    

    [DataContract(Name = "User")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class InstagramUser
    {
        [DataMember]
        public string username { get; set; }

        [DataMember]
        public string website { get; set; }

        [DataMember]
        public string bio { get; set; }

        [DataMember]
        public string profile_picture { get; set; }

        [DataMember]
        public string full_name { get; set; }

        [DataMember()]
        public string id { get; set; }
    }

    [DataContract(Name = "Data")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class InstagramData
    {

        [DataMember]
        public List<string> tags { get; set; }

        [DataMember]
        public string type { get; set; }

        [DataMember]
        public InstagramLocation location { get; set; }

        [DataMember]
        public InstagramComments comments { get; set; }

        [DataMember]
        public string filter { get; set; }

        /// <summary>
        /// Kept as the raw string; ToCMSItems turns it into a DateTime.
        /// </summary>
        [DataMember]
        public string created_time { get; set; }

        [DataMember]
        public string link { get; set; }

        [DataMember]
        public InstagramLikes likes { get; set; }

        [DataMember]
        public Images images { get; set; }

        [DataMember]
        public Caption caption { get; set; }

        [DataMember]
        public bool user_has_liked { get; set; }

        [DataMember()]
        public string id { get; set; }

        [DataMember()]
        public InstagramUser user { get; set; }

    }

	/// <summary>
	/// Top-level media response; its data list is what ToCMSItems converts.
	/// </summary>
	[DataContract(Name = "RootObject")]
	[Preserve(AllMembers = true)]
	[Serializable]
	class InstagramMediaRootObject
	{
		[DataMember()]
		public InstagramPagination pagination { get; set; }
		[DataMember]
		public InstagramMetaData meta { get; set; }
		[DataMember]
		public List<InstagramData> data { get; set; }

		/// <summary>
		/// Returns a new list in the same order as data, and an empty list rather than null when
		/// data is null. A missing user, images or caption object gives an empty string for the
		/// matching field.
		/// </summary>
		public List<CMSListContent> ToCMSItems()
		{
			var result = new List<CMSListContent>();
			if (data != null)
			{
				foreach (var mediaItem in data)
				{
					var newItem = new CMSListContent()
					{
						// Its own key in the list (the grid finds a tapped photo by it) and the photo's id, by which the
						// slider finds the photo to start at.
						Id = Guid.NewGuid(),
						ExternalDataSourceID = mediaItem.id,
						Name = mediaItem.user == null ? String.Empty : mediaItem.user.full_name,
						Url = mediaItem.images == null ? String.Empty : mediaItem.images.standard_resolution.url,
						Description = mediaItem.caption == null ? String.Empty : mediaItem.caption.text,
					};

					// The thumbnail URL and the raw media id go into ExtraFields under fixed keys
					// on every item; a null id is stored as an empty string, so the MediaID key is
					// still present.
					newItem.ExtraFields["ThumbnailUrl"] = mediaItem.images == null ? String.Empty : mediaItem.images.thumbnail.url;
					newItem.ExtraFields["MediaID"] = mediaItem.id ?? string.Empty;
					// Always show caption.
					newItem.ExtraFields["mustShowCaption"] = "1";

					// created_time is parsed as Unix epoch seconds (UTC, kept as local time), else as a date with the
					// current culture; if parsing fails, PublishDateTime keeps its default rather than throwing.
					DateTime date;
					long epochSeconds;
					// NumberStyles.Integer with the invariant culture allows only an optional sign
					// and surrounding whitespace, so "86400" and "-60" parse while text with a
					// decimal point or digit grouping falls through to DateTime.TryParse.
					if (long.TryParse(mediaItem.created_time, NumberStyles.Integer, CultureInfo.InvariantCulture, out epochSeconds))
					{
						// Seconds are added to a UTC base before ToLocalTime: 86400 is one day
						// past the epoch at midnight UTC, which reads as 01:00 local in a zone one
						// hour ahead.
						newItem.PublishDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(epochSeconds).ToLocalTime();
					}
					else if (DateTime.TryParse(mediaItem.created_time, out date))
					{
						// This branch parses with the current culture, so the same text can yield
						// different dates under different regional settings.
						newItem.PublishDateTime = date;
					}

					result.Add(newItem);
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Generic wrapper for responses whose data list holds items of type T, with meta but no
	/// pagination; it shares the RootObject contract name with the media root.
	/// </summary>
	[DataContract(Name = "RootObject")]
	[Preserve(AllMembers = true)]
	[Serializable]
	class InstagramCommentRootObject<T>
	{
		[DataMember()]
		public InstagramMetaData meta { get; set; }
		[DataMember]
		public List<T> data { get; set; }

	}
}
