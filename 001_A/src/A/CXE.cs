/*
 * Describes an image entry by URL, thumbnail URL, caption and an id held as a string.
 */
using Pelvedor;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface CXE
    {
        string ImageUrl { get; set; }
        string ThumbUrl { get; set; }
        string Caption { get; set; }
        string InternalGuid { get; set; }
    }
}
