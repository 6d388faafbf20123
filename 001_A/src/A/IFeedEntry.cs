/*
 * Contract for a feed item with a title, index, description, date, link and image, which can build
 * an entry from an XML element.
 */
namespace A
{
    using System;
    using System.Xml.Linq;

    internal interface IFeedEntry
    {
        string Title { get; set; }
        int Index { get; set; }
        string Description { get; set; }
        DateTime PublishDate { get; set; }
        string Link { get; set; }
        string ImageUrl { get; set; }
        IFeedEntry FromXml(XElement element);
    }
}
