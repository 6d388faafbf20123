/*
 * Builds an item record from an XML element by reading a caption, a thumbnail URL and an image
 * URL, and gives each instance a new GUID string as its identifier. All parsing happens in the
 * constructor, and the properties are plain read-write fields afterwards.
 */
using System;
using System.Xml.Linq;

namespace A
{
    [EB(AllMembers = true)]
    internal sealed class FTX : TMX
    {
        private string imageUrl;
        private string thumbUrl;
        private string caption;
        private string internalGuid;

        public FTX(XElement element)
        {
            // The GUID is assigned before the try block, so it is set even when parsing throws.
            InternalGuid = Guid.NewGuid().ToString();
            try
            {
                Caption = IAX.I(element, HNB.D(16334), "", true);
                // Each level is null-checked before descending, so a missing element or attribute
                // leaves ThumbUrl (and ImageUrl below) null instead of throwing.
                if (element.Element(HNB.D(131082)) != null)
                    if (element.Element(HNB.D(131082)).Element(HNB.D(131105)) != null)
                        if (element.Element(HNB.D(131082)).Element(HNB.D(131105)).Attribute(HNB.D(30080)) != null)
                            ThumbUrl = element.Element(HNB.D(131082)).Element(HNB.D(131105)).Attribute(HNB.D(30080)).Value;
                if (element.Element(HNB.D(26155)) != null)
                    if (element.Element(HNB.D(26155)).Attribute(HNB.D(131136)) != null)
                        ImageUrl = element.Element(HNB.D(26155)).Attribute(HNB.D(131136)).Value;
            }
            catch (Exception ex)
            {
                // The exception is passed to ZB.W and swallowed, so the object still constructs
                // with whatever fields were set before the failure.
                ZB.W(ex);
            }
        }

        public string ImageUrl
        {
            get
            {
                return imageUrl;
            }
            set
            {
                imageUrl = value;
            }
        }

        public string ThumbUrl
        {
            get
            {
                return thumbUrl;
            }
            set
            {
                thumbUrl = value;
            }
        }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        public string InternalGuid
        {
            get
            {
                return internalGuid;
            }
            set
            {
                internalGuid = value;
            }
        }
    }
}
