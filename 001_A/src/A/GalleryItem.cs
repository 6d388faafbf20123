/*
 * Holds a plain gallery item made of an image URL, a thumbnail URL and a caption, with a fresh
 * GUID string as InternalGuid for each instance. Both value constructors chain to the
 * parameterless one for the GUID and pass the caption through DataExtensions.HtmlDecode.
 */
using System;

using System.Web;

namespace A
{
	using Pelvedor;
	
	/// <summary>
	/// Simple wrapper for GalleryItems
	/// </summary>
	[Pelvedor.Preserve(AllMembers = true)]
    [global::System.Diagnostics.DebuggerDisplay("InternalGuid: {InternalGuid}")]
    internal sealed class GalleryItem : A.IGalleryItem
    {

        private string imageUrl;
        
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
        public GalleryItem()
        {
			InternalGuid = Guid.NewGuid().ToString();
        }
        
        public GalleryItem(string imageUrl, string thumbUrl = "", string caption = "") : this()
        {
			ImageUrl = imageUrl;
			ThumbUrl = thumbUrl;
			// The default caption "" is still passed through HtmlDecode, and the default thumbUrl
			// leaves ThumbUrl as "".
			Caption = DataExtensions.HtmlDecode (caption);
        }
		
		public GalleryItem(Pelvedor.CMSListContent content) : this()
		{
			// A non-empty content.Url wins. Otherwise the URL comes from AppData.GetImageUrl for
			// content.ImageId with the fixed arguments -1, null and false, and the one URL serves
			// as both image and thumbnail.
			string url = (!string.IsNullOrEmpty (content.Url) ? content.Url : Pelvedor.AppData.GetImageUrl(content.ImageId, -1, null, false));
			ImageUrl = url;
			ThumbUrl = url;
			// A null Name becomes an empty caption before decoding.
			Caption = DataExtensions.HtmlDecode (content.Name ?? string.Empty);
		}
    }
}
