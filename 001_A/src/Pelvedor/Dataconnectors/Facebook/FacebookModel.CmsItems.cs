using System;
using System.Linq;

namespace Pelvedor.Dataconnectors.Facebook
{
	/// <summary>
	/// Albums and photos as the photo widgets list them, keyed as the other photo sources key theirs.
	/// </summary>
	public partial class FacebookModel
	{
		internal partial class Album
		{
			/// <summary>
			/// A folder entry: name, description, the cover picture as Url and "ThumbnailUrl", and
			/// the id as "albumId", the property the photos connector reads.
			/// </summary>
			internal CMSListContent ToCmsItem()
			{
				string cover = cover_photo != null && !string.IsNullOrEmpty(cover_photo.id)
					? string.Format("https://graph.facebook.com/{0}/{1}/picture", FacebookHelper.GetCurrentApiVersion(), cover_photo.id)
					: string.Empty;
				var item = new CMSListContent
				{
					Name = name ?? string.Empty,
					Description = description ?? string.Empty,
					Url = cover,
				};
				item.ExtraFields[CMSListContent.ThumbnailUrlKey] = cover;
				item.ExtraFields["FacebookAlbumId"] = id ?? string.Empty;
				item.ExtraFields["aantalFotos"] = count.ToString();
				DateTime date;
				if (DateTime.TryParse(created_time, out date))
					item.PublishDateTime = date;
				return item;
			}
		}

		internal partial class Photo
		{
			/// <summary>
			/// A gallery entry: the largest rendition as Url, the smallest as "ThumbnailUrl", the id
			/// as "MediaID" and ExternalDataSourceID (the slider starts at the photo with it), a key
			/// of its own as Id (the grid finds a tapped photo by it), the caption as Name and Description.
			/// </summary>
			internal CMSListContent ToCmsItem()
			{
				var renditions = images != null ? images.Where(i => i != null && !string.IsNullOrEmpty(i.source)).ToList() : null;
				var large = renditions != null ? renditions.OrderByDescending(i => i.width * i.height).FirstOrDefault() : null;
				var small = renditions != null ? renditions.OrderBy(i => i.width * i.height).FirstOrDefault() : null;
				var item = new CMSListContent
				{
					Id = Guid.NewGuid(),
					ExternalDataSourceID = id,
					Name = name ?? string.Empty,
					Description = name ?? string.Empty,
					Url = large != null ? large.source : string.Empty,
				};
				item.ExtraFields[CMSListContent.ThumbnailUrlKey] = small != null ? small.source : item.Url;
				item.ExtraFields["MediaID"] = id ?? string.Empty;
				DateTime date;
				if (DateTime.TryParse(created_time, out date))
					item.PublishDateTime = date;
				return item;
			}
		}
	}
}
