/*
 * Declares a feed entry with id, index, title, date, link and description, and a Parse method that
 * returns an entry from an XElement.
 */
using System;
using System.Xml.Linq;

namespace A
{
	internal interface IXmlFeedItem
	{
		string Id { get; set; }

		int Index { get; set; }

		string Title { get; set; }

		DateTime Date { get; set; }

		string Link { get; set; }

		string Description { get; set; }

		IXmlFeedItem Parse(XElement element);
	}
}
