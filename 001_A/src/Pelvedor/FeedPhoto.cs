using System.Xml.Linq;

namespace Pelvedor
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class FeedPhoto : IPhoto
    {
        /// <summary>
        /// Each instance gets a new GUID. media:group and media:thumbnail are looked up in the
        /// Media RSS namespace. Missing elements leave the properties null. Any exception is
        /// logged, and the values set so far are kept.
        /// </summary>
        public FeedPhoto(XElement entry)
        {
            InternalGuid = System.Guid.NewGuid().ToString();

            try
            {
                Caption = XmlHelper.GetAttributeValue(entry, "title", "", true);

                XNamespace media = "http://search.yahoo.com/mrss/";
                if (entry.Element(media + "group") != null && entry.Element(media + "group").Element(media + "thumbnail") != null && entry.Element(media + "group").Element(media + "thumbnail").Attribute("url") != null)
                {
                    ThumbUrl = entry.Element(media + "group").Element(media + "thumbnail").Attribute("url").Value;
                }

                if (entry.Element("link") != null && entry.Element("link").Attribute("href") != null)
                {
                    ImageUrl = entry.Element("link").Attribute("href").Value;
                }
            }
            catch (System.Exception ex)
            {
                A.QXL.G(ex);
            }
        }

        public string ImageUrl
        {
            get;
            set;
        }

        public string ThumbUrl
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        public string InternalGuid
        {
            get;
            set;
        }
    }
}
