/*
 * Reads one RSS item element into properties and copies them into a CMSListContent. Child lookups
 * match by local name, so namespace prefixes are ignored, and they take the first match.
 */
using A;

using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Pelvedor
{

    internal sealed class RssItem : PSU
    {
		public Guid Id { get; private set; }
		public string Name { get; private set; }
	    public string Image { get; private set; }
	    public string Description { get; private set; }
	    public DateTime? PublishDateTime { get; private set; }
	    public string Url { get; private set; }
		public string VideoTitle { get; private set; }


	    public RssItem(XElement data)
        {
			// Each construction gets a fresh Guid, so parsing the same item twice yields different
			// Ids.
			Id     = Guid.NewGuid();
			Name   = Xml(data, "title", "");
			Description = Xml(data, "description", "");

			if (string.IsNullOrEmpty(Description))
			{
				// An empty description falls back to the publisher child of the namespaced Credit
				// elements.
				XNamespace amNameSpace = KFP.U(570613);

				var elements = data.Elements(amNameSpace + "Credit");
				if (elements != null)
				{
					var publisherElement = elements.Elements().FirstOrDefault(e => e.Name.LocalName == "publisher");
					if (publisherElement != null)
					{
						Description = publisherElement.Value;
					}
				}
			}

	        var link = Xml(data, "link");
			// Without a link element Url is empty; otherwise VKU.U reads its href with an empty
			// default.
			Url = link != null ? VKU.U(link, "href", "") : string.Empty;
			 
			PublishDateTime = SPU.anf(Xml(data, "pubDate", ""));
			// A parsed DateTime.MinValue counts as no date.
			if (PublishDateTime != null && PublishDateTime.Value == DateTime.MinValue)
			    PublishDateTime = null;
	    }

		string Xml(XElement e, string tag, string defaultValue = "")
		{
			var element = Xml(e, tag);
			return (element != null ? element.Value : defaultValue);
		}

		XElement Xml(XElement e, string tag)
		{
			// A null or childless element gives null, and the string overload then returns its
			// default.
			if (e == null || e.Elements().Count()==0)
				return null;
		    return e.Elements().FirstOrDefault(
				element => element.Name.LocalName == tag);
		}

		public Pelvedor.CMSListContent CreateContent(string requestChannelType)
		{
			var content = new Pelvedor.CMSListContent
			    {
			        Id = Id,
			        Name = Name,
			        ImageId = Image,
			        PublishDateTime = PublishDateTime,
			        Url = Url,
			        Description = Description,
			    };
		    content[KFP.U(85898)] = KFP.U(570604);
			return content;
		}
	}
}
