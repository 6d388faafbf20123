using System;
using System.Globalization;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// An entry of an audio feed: the RSS item with its iTunes author, image and duration, read as
	/// a track (artist, artwork, length in seconds, stream).
	/// </summary>
	[XmlRoot("item", IsNullable = false)]
	[Preserve(AllMembers = true)]
	[Serializable]
	public class MediaRssItem : BaseRssItem
	{
		[XmlElement("author", Namespace = MediaRssChannel.ItunesNamespace)]
		public string ItunesAuthor { get; set; }

		[XmlElement("image", Namespace = MediaRssChannel.ItunesNamespace)]
		public NestedHref ItunesImage { get; set; }

		/// <summary>
		/// itunes:duration as written: seconds, "mm:ss" or "hh:mm:ss".
		/// </summary>
		[XmlElement("duration", Namespace = MediaRssChannel.ItunesNamespace)]
		public string ItunesDuration { get; set; }

		/// <summary>
		/// The iTunes author, else the RSS author.
		/// </summary>
		[XmlIgnore]
		public string Artist
		{
			get { return !string.IsNullOrEmpty(ItunesAuthor) ? ItunesAuthor : Author; }
		}

		/// <summary>
		/// The item's iTunes image, else its own picture; null when it has none (the channel's image
		/// stands in then).
		/// </summary>
		[XmlIgnore]
		public string ArtworkUrl
		{
			get { return ItunesImage != null && !string.IsNullOrEmpty(ItunesImage.Href) ? ItunesImage.Href : Image; }
		}

		/// <summary>
		/// The length in seconds; 0 when the feed gives none or an unreadable one.
		/// </summary>
		[XmlIgnore]
		public int Duration
		{
			get
			{
				if (string.IsNullOrWhiteSpace(ItunesDuration))
					return 0;
				int seconds = 0;
				foreach (var part in ItunesDuration.Trim().Split(':'))
				{
					int value;
					if (!int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
						return 0;
					seconds = seconds * 60 + value;
				}
				return seconds;
			}
		}

		/// <summary>
		/// pubDate as a date; DateTime.MinValue when missing or not a date.
		/// </summary>
		[XmlIgnore]
		public DateTime PublicationDate
		{
			get { return PublishDateTime ?? DateTime.MinValue; }
		}

		/// <summary>
		/// pubDate as the feed wrote it.
		/// </summary>
		[XmlIgnore]
		public string CreatedAt
		{
			get { return PubDate; }
		}

		/// <summary>
		/// The audio to play: the enclosure's URL, else the Media RSS content's.
		/// </summary>
		[XmlIgnore]
		public string StreamUrl
		{
			get
			{
				if (Enclosure != null && !string.IsNullOrEmpty(Enclosure.URL))
					return Enclosure.URL;
				return MediaContent != null ? MediaContent.Url : null;
			}
		}
	}
}
