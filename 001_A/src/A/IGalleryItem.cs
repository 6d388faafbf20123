/*
 * Describes a gallery entry with image and thumbnail URLs, a caption and a string identifier.
 */
namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IGalleryItem
    {
        string ImageUrl { get; set; }
        string ThumbUrl { get; set; }
        string Caption { get; set; }
        string InternalGuid { get; set; }
    }
}
