/*
 * Builds a gallery item from one feed entry element, as created by
 * GoogleImageLibrary.HandleResponse. The constructor reads the caption attribute, a thumbnail URL
 * from an attribute two elements down, and an image URL from an attribute of a direct child. Each
 * step is checked for null, so a missing element or attribute just leaves that URL null, and each
 * instance gets a new InternalGuid.
 */
using System;
using System.Xml.Linq;

using System.Web;

namespace A
{
	using Pelvedor;
	
	[Pelvedor.Preserve(AllMembers = true)]
    internal sealed class GooglePhoto : A.IGalleryItem
    {
		private string imageUrl;
		public GooglePhoto(XElement element)
		{
			InternalGuid = Guid.NewGuid().ToString();
			try
			{
				Caption = XmlHelper.GetAttributeValue(element, OJK.N (16336), "", true);
				
				// The chain stops at the first missing element or attribute, leaving ThumbUrl
				// null.
				if (element.Element(OJK.N (130444)) != null)
				{
					if (element.Element(OJK.N (130444)).Element(OJK.N (130467)) != null)
					{
						if (element.Element(OJK.N (130444)).Element(OJK.N (130467)).Attribute(OJK.N (30010)) != null)
						{
							ThumbUrl = element.Element(OJK.N (130444)).Element(OJK.N (130467)).Attribute(OJK.N (30010)).Value;
						}
					}
				}
				
				// Reads the full-size URL independently of the thumbnail, so either one can be set
				// without the other.
				if (element.Element(OJK.N (26062)) != null)
				{
					if (element.Element(OJK.N (26062)).Attribute(OJK.N (130498)) != null)
					{
						ImageUrl = element.Element(OJK.N (26062)).Attribute(OJK.N (130498)).Value;
					}
				}
			}
			catch (Exception e)
			{
				// Properties set before the exception keep their values, and the exception is
				// passed to YK.G rather than rethrown.
				YK.G(e);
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
        
        private string thumbUrl;
        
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
        
        private string caption;
        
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
        private string internalGuid;
        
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
