/*
 * Interface of four string properties for image URL, thumbnail URL, caption and internal GUID,
 * marked Preserve with AllMembers set.
 */
namespace A
{
  [Pelvedor.Preserve(AllMembers = true)]
  interface PFV
  {
    string ImageUrl { get; set; }
    string ThumbUrl { get; set; }
    string Caption { get; set; }
    string InternalGuid { get; set; }
  }
}
