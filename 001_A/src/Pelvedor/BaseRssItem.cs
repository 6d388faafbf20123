using System;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// One item element of an RSS channel. Besides the plain RSS elements it reads the Media RSS
    /// thumbnail and content and the full text of content:encoded. ToCMSContent gives the list
    /// entry that RSS widgets show, typed "rss" and carrying the item itself as "originalobject"
    /// for the detail page.
    /// </summary>
    [Serializable]
    [XmlRoot("item", IsNullable = false)]
    [Preserve(AllMembers = true)]
    public class BaseRssItem : IRSSItem
    {
        const string MediaNamespace = "http://search.yahoo.com/mrss/";
        const string ContentNamespace = "http://purl.org/rss/1.0/modules/content/";

        public BaseRssItem()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// A fresh id per parse, as for Atom items; not serialized.
        /// </summary>
        [XmlIgnore]
        public Guid Id { get; private set; }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// The full text of the item where the feed gives one besides the description.
        /// </summary>
        [XmlElement("encoded", Namespace = ContentNamespace)]
        public string ContentEncoded { get; set; }

        [XmlElement("link")]
        public string Link { get; set; }

        [XmlElement("guid")]
        public string ItemGuid { get; set; }

        [XmlElement("author")]
        public string Author { get; set; }

        /// <summary>
        /// Raw pubDate text; PublishDateTime parses it.
        /// </summary>
        [XmlElement("pubDate")]
        public string PubDate { get; set; }

        [XmlElement("enclosure")]
        public RssEnclosure Enclosure { get; set; }

        [XmlElement("image")]
        public BaseRssItemImage ItemImage { get; set; }

        [XmlElement("thumbnail", Namespace = MediaNamespace)]
        public BaseRssThumbnail Thumbnail { get; set; }

        [XmlElement("content", Namespace = MediaNamespace)]
        public BaseRssMediaContent MediaContent { get; set; }

        /// <summary>
        /// The item's own picture: its image element, else its Media RSS thumbnail; null when it has
        /// neither (an image enclosure is read apart, see Enclosure).
        /// </summary>
        [XmlIgnore]
        public string Image
        {
            get
            {
                if (ItemImage != null && !string.IsNullOrEmpty(ItemImage.Image))
                    return ItemImage.Image;
                if (Thumbnail != null && !string.IsNullOrEmpty(Thumbnail.Url))
                    return Thumbnail.Url;
                return null;
            }
        }

        [XmlIgnore]
        public string Name
        {
            get { return Title; }
        }

        [XmlIgnore]
        public string Url
        {
            get { return Link; }
        }

        /// <summary>
        /// The enclosure's URL when it is audio (podcasts).
        /// </summary>
        [XmlIgnore]
        public string AudioUrl
        {
            get { return IsEnclosureOf("audio") ? Enclosure.URL : null; }
        }

        /// <summary>
        /// pubDate as a date; null when missing or not a date.
        /// </summary>
        [XmlIgnore]
        public DateTime? PublishDateTime
        {
            get
            {
                var date = MitaDex.Global.DBDateTimeNull(PubDate);
                if (date == null || date.Value == DateTime.MinValue)
                {
                    DateTimeOffset offset;
                    return DateTimeOffset.TryParse(PubDate, out offset) ? offset.LocalDateTime : null;
                }
                return date;
            }
        }

        bool IsEnclosureOf(string kind)
        {
            return Enclosure != null && !string.IsNullOrEmpty(Enclosure.URL) && Enclosure.Type != null &&
                Enclosure.Type.ToLowerInvariant().Contains(kind);
        }

        /// <summary>
        /// The list entry of this item. A relative link is made absolute against baseUrl when one is
        /// given.
        /// </summary>
        internal CMSListContent ToCMSContent(string baseUrl = "")
        {
            string url = Link ?? string.Empty;
            Uri baseUri, absolute;
            if (!string.IsNullOrEmpty(baseUrl) && !string.IsNullOrEmpty(url) && !Uri.IsWellFormedUriString(url, UriKind.Absolute) &&
                Uri.TryCreate(baseUrl, UriKind.Absolute, out baseUri) && Uri.TryCreate(baseUri, url, out absolute))
                url = absolute.ToString();

            var content = new CMSListContent
            {
                Id = Id,
                Name = Title ?? string.Empty,
                Description = ContentEncoded ?? Description ?? string.Empty,
                Url = url,
                ImageId = Image ?? (IsEnclosureOf("image") ? Enclosure.URL : null),
                PublishDateTime = PublishDateTime,
            };
            content["type"] = "rss";
            content["originalobject"] = this;
            if (AudioUrl != null)
                content["AudioUrl"] = AudioUrl;
            return content;
        }

        internal CMSListContent ToCMSListContent(string baseUrl)
        {
            return ToCMSContent(baseUrl);
        }

        CMSListContent IRSSItem.ToCmsItem(string baseUrl)
        {
            return ToCMSContent(baseUrl);
        }
    }
}
