using System;
using System.Xml.Linq;
using System.Linq;

namespace Pelvedor {
	/// <summary>
	/// Each item gets a new random Id, so the same entry gets a different Id after every parse.
	/// </summary>
	internal class AtomItem : IRSSItem {
		private Guid id;
		private string name;
		private string image;
		private string description;
		private DateTime? publishdatetime;
		private string url;
		private string audiourl;

		public AtomItem(XElement item) {
			id = Guid.NewGuid();

			// Element "title" can contain type="html" which results in a title containing html like p and em elements!
			name = this.GetElementValue(item, "title");

			// Description can be contained in several elements
			// First try and find "content", but this one found can be empty
			description = GetElementValue(item, "content");

			// When content is empty, try media:group->description
			if(string.IsNullOrEmpty(description)) {
				// The Media RSS namespace, whose group element can carry a description.
				XNamespace media = "http://search.yahoo.com/mrss/";
				var mediaGroup = item.Elements(media + "group");
				if(mediaGroup != null) {
					var mediaDescription = mediaGroup.Elements().FirstOrDefault(i => i.Name.LocalName == "description");
					if(mediaDescription != null) {
						description = mediaDescription.Value;
					}
				}
			}
			
			// Url is placed inside an attribute
			var link = GetElement(item, "link"); 
			url = (link != null)? XmlHelper.GetAttributeValues(link, "href", string.Empty) : string.Empty;
			publishdatetime = MitaDex.Global.DBDateTimeNull(GetElementValue(item, "published"));
			// A missing or unparsable "published" value can arrive as MinValue; it is stored as
			// null.
			if (publishdatetime != null && publishdatetime.Value == DateTime.MinValue)
			{
				publishdatetime = null;
			}
		}


		
		private string GetElementValue(XElement item, string localName, string defaultValue = "") {
			var element = GetElement(item, localName);
			return element != null? element.Value : defaultValue;
		}
		
		/// <summary>
		/// Matches the first child by local name only and ignores namespaces; null when the element
		/// has no children.
		/// </summary>
		private XElement GetElement(XElement item, string localName) {
			if(item == null) return null;
			if(item.Elements().Count() == 0) return null;
			return item.Elements().FirstOrDefault(i => i.Name.LocalName == localName);
		}
		
		//
		// IRSSItem implementation
		//
		public Guid Id {
			get { return this.id; }
		}
		public string Name {
			get { return this.name; }
		}
		public string Image {
			get { return this.image; }
		}
		public string Description {
			get { return this.description; }
		}
		public DateTime? PublishDateTime {
			get { return this.publishdatetime; }
		}
		public string Url {
			get { return this.url; }
		}
		public string AudioUrl {
			get { return this.audiourl; }
		}

		/// <summary>
		/// baseUrl is not used; image and audio URL are never set by this class and stay null.
		/// </summary>
		public CMSListContent ToCmsItem(string baseUrl) {
			return new CMSListContent {
				Id = this.id, 
				Name = this.name,
				ImageId = this.image,
				PublishDateTime = this.publishdatetime,
				Url = url,
				Description = this.description,
				["type"] = "atom",
            };
		}
	}
}
