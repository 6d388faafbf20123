/*
 * Declares a gallery entry with image and thumbnail URLs, a caption and an internal GUID string.
 */
namespace A{
    [RMQ(AllMembers=true)]
    internal interface IGalleryItem {

        string ImageUrl { get; set; }

        string ThumbUrl { get; set; }

        string Caption { get; set; }

        string InternalGuid { get; set; }
    }
}
