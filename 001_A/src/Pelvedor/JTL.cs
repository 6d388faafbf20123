namespace Pelvedor
{
    /// <summary>
    /// A photo given by its addresses and caption, as CmsPhotoSource makes one per CMS list entry
    /// (the image address, the thumbnail address, the caption). Like FeedPhoto, each instance gets a
    /// new GUID.
    /// </summary>
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class JTL : IPhoto
    {
        public JTL(string imageUrl, string thumbUrl, string caption)
        {
            InternalGuid = System.Guid.NewGuid().ToString();
            ImageUrl = imageUrl;
            ThumbUrl = thumbUrl;
            Caption = caption;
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
