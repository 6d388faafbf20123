/*
 * Item shape holding image and thumbnail URLs, a caption and an internal GUID.
 */
namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface GLA
	{
		string ImageUrl { get; set; }
		string ThumbUrl { get; set; }
		string Caption { get; set; }
		string InternalGuid { get; set; }
	}
}
