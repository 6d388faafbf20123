/*
 * Settable image URL, thumbnail URL, caption and guid string for a gallery entry.
 */
namespace Pelvedor.Core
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
