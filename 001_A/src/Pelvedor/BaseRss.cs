/*
 * XmlSerializer mappings for RSS feeds, with a few alternative element names and Media RSS types.
 * BaseRssFeed is the <rss> root that holds channels. BaseRssChannel is generic over its item
 * class, so a caller chooses the item type; the connector uses BaseRssItem. Two pairs of lowercase
 * alias properties map different element names onto one backing property, so a feed that uses
 * either name fills the same value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvedor
{
    [Serializable]
    [XmlRoot("rss", IsNullable=false)]
    public class BaseRssFeed<TChannel>
    {
        /// <summary>
        /// Because XmlElement is on a list, each &lt;channel&gt; child of &lt;rss&gt; becomes one
        /// entry directly, with no wrapping element.
        /// </summary>
        [XmlElement("channel")]
        public List<TChannel> Channels { get; set; }
    }

    [Serializable]
    [XmlRoot("channel", IsNullable = false)]
    public class BaseRssChannel<TItem> where TItem : BaseRssItem
    {
        [XmlElement("title")]
        public string Title { get; set; }

        /// <summary>
        /// description and subtitle both read and write Description. On reading, whichever element
        /// comes later in the document wins. On writing, both elements are emitted with the same
        /// text.
        /// </summary>
        [XmlElement("description")]
        public string description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        [XmlElement("subtitle")]
        public string subtitle
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the shared value from being written a third time under its own name.
        /// </summary>
        [XmlIgnore]
        public string Description { get;set; }

        [XmlElement("link")]
        public string Link { get; set; }

        /// <summary>
        /// pubDate and published are aliased the same way. The date stays raw text, so its format
        /// is never checked here.
        /// </summary>
        [XmlElement("pubDate")]
        public string pubDate
        {
            get
            {
                return this.PublicationDate;
            }
            set
            {
                this.PublicationDate = value;
            }
        }

        [XmlElement("published")]
        public string published
        {
            get
            {
                return this.PublicationDate;
            }
            set
            {
                this.PublicationDate = value;
            }
        }

        [XmlIgnore]
        public string PublicationDate { get; set; }

        [XmlElement("copyright")]
        public string Copyright { get; set; }

        [XmlElement("item")]
        public List<TItem> Items { get; set; }
    }

    [Serializable]
    [XmlRoot("image", IsNullable = true)]
    public class BaseRssItemImage
    {
        /// <summary>
        /// Every instance gets a new Guid, including each one the deserializer creates, so two
        /// images with identical URLs can still be told apart.
        /// </summary>
        public BaseRssItemImage()
        {
            InternalGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Used for identification in List for example.
        /// </summary>
        [XmlIgnore]
        public Guid InternalGuid { get; private set; }

        [XmlElement("url")]
        public string Image { get; set; }

        [XmlElement("link")]
        public string Link { get; set; }
    }

    /// <summary>
    /// With the Media RSS namespace on both the type and the root, these elements match only when
    /// they are qualified with that namespace.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://search.yahoo.com/mrss/")]
    [XmlRoot("thumbnail", IsNullable = true, Namespace = "http://search.yahoo.com/mrss/")]
    public class BaseRssThumbnail
    {
        public BaseRssThumbnail()
        {
            InternalGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Used for identification in List for example.
        /// </summary>
        [XmlIgnore]
        public Guid InternalGuid { get; private set; }

        [XmlAttribute("url")]
        public string Url { get; set; }
    }

    /// <summary>
    /// Every attribute, duration included, is kept as a string, so no number parsing happens during
    /// deserialization.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://search.yahoo.com/mrss/")]
    [XmlRoot("content", IsNullable = true, Namespace = "http://search.yahoo.com/mrss/")]
    public class BaseRssMediaContent
    {
        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("medium")]
        public string Medium { get; set; }

        [XmlAttribute("duration")]
        public string Duration { get; set; }

        [XmlAttribute("lang")]
        public string Language { get; set; }

        [XmlAttribute("url")]
        public string Url { get; set; }
    }
}
