/*
 * Builds one image entry from an XML element. The constructor gives each instance a new random
 * GUID string, then reads a caption attribute from the element, a thumbnail URL from an attribute
 * of a child nested two levels down, and an image URL from an attribute of another direct child.
 * Absent elements or attributes leave ThumbUrl or ImageUrl null.
 */
namespace A
{
    using Android.OS;
    using System;
    using System.Xml.Linq;

    [Pelvedor.Preserve(AllMembers=true)]
    internal sealed class ICE : CXE
    {
        private string imageUrl;
        private string thumbUrl;
        private string caption;
        private string internalGuid;

        public ICE(XElement source)
        {
            // The GUID is assigned before the try block, so it is set even when the XML reading
            // below throws.
            this.InternalGuid = Guid.NewGuid().ToString();
            try
            {
                this.Caption = Pelvedor.XmlHelper.GetAttributeValue(source, HRV.W(0x3fd6), "", true);
                object obj2 = source.Element(HRV.W(0x20215));
                if (obj2 != null)
                {
                    XElement element = source.Element(HRV.W(0x20215));
                    object obj3 = element.Element(HRV.W(0x2022c));
                    if (obj3 != null)
                    {
                        // ThumbUrl is set only when the outer child, its inner child and the
                        // attribute all exist.
                        XAttribute attribute = element.Element(HRV.W(0x2022c)).Attribute(HRV.W(0x7529));
                        if (attribute != null)
                        {
                            this.ThumbUrl = element.Element(HRV.W(0x2022c)).Attribute(HRV.W(0x7529)).Value;
                        }
                    }
                }
                object obj4 = source.Element(HRV.W(0x65d4));
                if (obj4 != null)
                {
                    XAttribute attribute2 = source.Element(HRV.W(0x65d4)).Attribute(HRV.W(0x2024b));
                    if (attribute2 != null)
                    {
                        this.ImageUrl = source.Element(HRV.W(0x65d4)).Attribute(HRV.W(0x2024b)).Value;
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is handed to MV.X and not rethrown, so the object is still built
                // and keeps whatever properties were set before the failure.
                MV.X(exception);
            }
        }

        public string ImageUrl
        {
            get
            {
                return this.imageUrl;
            }
            set
            {
                this.imageUrl = value;
            }
        }

        public string ThumbUrl
        {
            get
            {
                return this.thumbUrl;
            }
            set
            {
                this.thumbUrl = value;
            }
        }

        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }

        /// <summary>
        /// The setter is public, so callers can replace the GUID generated in the constructor.
        /// </summary>
        public string InternalGuid
        {
            get
            {
                return this.internalGuid;
            }
            set
            {
                this.internalGuid = value;
            }
        }
    }
}
