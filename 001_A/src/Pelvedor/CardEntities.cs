/*
 * Data contract classes that map keyed JSON-style objects (url entries, media entries with size
 * variants, and video info with its encoding variants) onto C# properties for deserialization.
 * Each DataMember name is the key read from the payload. MediaEntity holds an EntitySizes, which
 * holds four EntitySize values. ExtendedMediaEntity adds a VideoInfo, which holds a list of
 * VideoVariant. Preserve(AllMembers = true) keeps the linker from stripping properties that are
 * only reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MonoTouch.Foundation;

namespace Pelvedor
{
	
	[Serializable]
	[DataContract(Name = "urls")]
	[Preserve(AllMembers = true)]
	class UrlsEntity
	{
		[DataMember(Name = "url")]
		public string URL { get; set; }

		[DataMember(Name = "display_url")]
		public string DisplayUrl { get; set; }

		[DataMember(Name = "expanded_url")]
		public string ExpandedUrl { get; set; }

		/// <summary>
		/// The two numbers mark where this url appears in the surrounding text.
		/// </summary>
		[DataMember(Name = "indices")]
		public List<long> Indices { get; set; }
	}

	[Serializable]
	[DataContract]
	class EntitySize
	{
		[DataMember(Name = "resize")]
		public string resize { get; set; }

		[DataMember(Name = "w")]
		public long width { get; set; }

		[DataMember(Name = "h")]
		public long height { get; set; }
	}

	[Serializable]
	[DataContract(Name = "sizes")]
	class EntitySizes
	{
		[DataMember(Name = "large")]
		public EntitySize Large { get; set; }

		[DataMember(Name = "medium")]
		public EntitySize Medium { get; set; }

		[DataMember(Name = "small")]
		public EntitySize Small { get; set; }

		[DataMember(Name = "thumb")]
		public EntitySize Thumb { get; set; }
	}

	[Serializable]
	[DataContract(Name = "media")]
	class MediaEntity
	{
		[DataMember(Name = "id")]
		public long ID { get; set; }

		[DataMember(Name = "id_str")]
		public string Id_Str { get; set; }

		[DataMember(Name = "media_url")]
		public string MediaUrl { get; set; }

		[DataMember(Name = "media_url_https")]
		public string MediaUrlHttps { get; set; }

		[DataMember(Name = "url")]
		public string URL { get; set; }

		/// <summary>
		/// With no Name given, the member name "sizes" is itself the key.
		/// </summary>
		[DataMember]
		public EntitySizes sizes { get; set; }

		[DataMember(Name = "display_url")]
		public string DisplayUrl { get; set; }

		[DataMember(Name = "expanded_url")]
		public string ExpandedUrl { get; set; }

		[DataMember(Name = "type")]
		public string Type { get; set; }

		[DataMember(Name = "indices")]
		public List<int> Indices { get; set; }
	}

	/// <summary>
	/// Inherits every media key and adds "video_info"; it uses the same contract name "media" as
	/// its base.
	/// </summary>
	[Serializable]
	[DataContract(Name = "media")]
	class ExtendedMediaEntity : MediaEntity {
		[DataMember(Name = "video_info")]
		public VideoInfo VideoInfo { get; set; }
	}

	[Serializable]
	[DataContract(Name = "video_info")]
	[Preserve(AllMembers = true)]
	class VideoInfo {
		[DataMember(Name = "aspect_ratio")]
		public List<int> AspectRatio { get; set; }

		/// <summary>
		/// Length in milliseconds, as the key says.
		/// </summary>
		[DataMember(Name = "duration_millis")]
		public int DurationMillis { get; set; }

		/// <summary>
		/// One entry per available encoding, each with its bitrate, content type and url.
		/// </summary>
		[DataMember(Name = "variants")]
		public List<VideoVariant> Variants { get; set; }

	}

	[Serializable]
	[DataContract(Name = "variants")]
	[Preserve(AllMembers = true)]
	class VideoVariant
	{
		[DataMember(Name = "bitrate")]
		public int Bitrate { get; set; }

		[DataMember(Name = "content_type")]
		public string ContentType { get; set; }

		[DataMember(Name = "url")]
		public string Url { get; set; }
	}
}
