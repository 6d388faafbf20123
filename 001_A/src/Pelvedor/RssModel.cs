/*
 * XML-serializer shapes: RssEnclosure maps an enclosure element's url, length and type attributes
 * to strings, and NestedHref reads an href attribute.
 */
using System;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor
{
    [XmlRoot("enclosure", IsNullable = true)]
    [Preserve(AllMembers = true)]
    [Serializable]
    public class RssEnclosure
    {
        [XmlAttribute("url")]
        public string URL { get; set; }
        [XmlAttribute("length")]
        public string Length { get; set; }
        [XmlAttribute("type")]
        public string Type { get; set; }
    }

    [Preserve(AllMembers = true)]
    [Serializable]
    public class NestedHref
    {
        [XmlAttribute("href")]
        public string Href { get; set; }

        /// <summary>
        /// A single shared, non-readonly instance with a null Href, so any change to it is seen by
        /// every holder.
        /// </summary>
        internal static NestedHref Empty = new NestedHref() { Href = null };
    }
}
