/*
 * Turns one RSS item element into a list entry. The constructor reads name, description, link and
 * date from child elements matched by local name. GetListContent copies those values into a new
 * CMSListContent and sets one extra key.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Pelvedor;

namespace A
{
	sealed class ListRssItem : NHI
	{
		public ListRssItem (XElement item)
		{
			// A fresh Guid is made per parse, so parsing the same element twice gives two
			// different ids.
			Id = Guid.NewGuid ();
			Name = Element (item, WEB.U (83940), "");
			Description = Element (item, WEB.U (112091), "");
			// When the plain description is missing or empty, the text of the first matching child
			// inside the namespaced content elements is used instead.
			if (string.IsNullOrEmpty (Description)) {
				XNamespace contentNamespace = WEB.U (568641);
				var contentElements = item.Elements (contentNamespace + WEB.U (568700));
				if (contentElements != null) {
					var parsedContent = (from node in contentElements.Elements ()
						where node.Name.LocalName == WEB.U (85085)
						select node).FirstOrDefault ();
					if (parsedContent != null) {
						Description = parsedContent.Value;
					}
				}
			}
			var linkElement = Element (item, WEB.U (86159));
			// Url stays empty when the item has no link element.
			Url = linkElement != null ? ZPI.U (linkElement, WEB.U (568711), "") : string.Empty;
			// A DateTime.MinValue result is turned into null, so only real dates remain.
			PublishDateTime = ZRI.anf (Element (item, WEB.U (568720), ""));
			if (PublishDateTime.HasValue) {
				if (PublishDateTime.Value == DateTime.MinValue) {
					PublishDateTime = null;
				}
			}
		}

		public Guid Id {
			get;
			private set;
		}

		public string Name {
			get;
			private set;
		}

		public string Image {
			get;
			private set;
		}

		public string Description {
			get;
			private set;
		}

		public DateTime? PublishDateTime {
			get;
			private set;
		}

		public string Url {
			get;
			private set;
		}

		public string Author {
			get;
			private set;
		}
		
		/// <summary>
		/// Returns the first child whose local name matches, ignoring namespace. It returns null
		/// when source is null or has no children.
		/// </summary>
		XElement Element (XElement source, string elementName)
		{
			if (source == null) {
				return null;
			}
			if (source.Elements ().Count () == 0) {
				return null;
			}
			var content = (from node in source.Elements ()
			               where node.Name.LocalName == elementName
			               select node).FirstOrDefault ();
			return content;
		}

		/// <summary>
		/// Falls back to defaultValue when no matching child exists.
		/// </summary>
		string Element (XElement source, string elementName, string defaultValue = "")
		{
			var content = Element (source, elementName);
			return content == null ? defaultValue : content.Value ?? defaultValue;
		}
		
		public CMSListContent GetListContent (string listId)
		{
			var content = new CMSListContent () {
				Id = Id,
				Name = Name,
				ImageId = Image,
				PublishDateTime = PublishDateTime,
				Url = Url,
				Description = Description,
			};
			
			content [WEB.U (82667)] = WEB.U (568632);

			return content;
		}
	}
}
