using System;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// A channel of an audio feed (a podcast): the RSS channel with the iTunes author and image
	/// that the album header shows, and MediaRssItem entries.
	/// </summary>
	[XmlRoot("channel", IsNullable = false)]
	[Preserve(AllMembers = true)]
	[Serializable]
	public class MediaRssChannel : BaseRssChannel<MediaRssItem>
	{
		internal const string ItunesNamespace = "http://www.itunes.com/dtds/podcast-1.0.dtd";

		[XmlElement("author", Namespace = ItunesNamespace)]
		public string ItunesAuthor { get; set; }

		/// <summary>
		/// The album art (itunes:image href); null when the channel has none.
		/// </summary>
		[XmlElement("image", Namespace = ItunesNamespace)]
		public NestedHref ItunesImage { get; set; }
	}
}
