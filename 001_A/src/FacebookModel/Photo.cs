using System;
using System.Collections.Generic;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// A photo of a page or album, with its renditions.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Photo
    {
        public string id { get; set; }
        public string name { get; set; }
        public string picture { get; set; }
        public string source { get; set; }
        public string link { get; set; }
        public int height { get; set; }
        public int width { get; set; }
        public string created_time { get; set; }
        public string updated_time { get; set; }
        public User from { get; set; }
        public List<Image> images { get; set; }
        public Comments comments { get; set; }
        public Likes likes { get; set; }

        /// <summary>
        /// The photo as a gallery entry, as the other photo sources give theirs: the largest
        /// rendition as Url, a small one as "ThumbnailUrl", the id as "MediaID", the caption as
        /// Name and Description.
        /// </summary>
        internal Pelvedor.CMSListContent ToCmsItem()
        {
            var large = Image.FindImageOfSize(images, new System.Drawing.Size(int.MaxValue, int.MaxValue));
            var thumb = Image.FindImageOfSize(images, new System.Drawing.Size(200, 200));
            var item = new Pelvedor.CMSListContent
            {
                Name = name ?? string.Empty,
                Description = name ?? string.Empty,
                Url = (large != null ? large.source : null) ?? source ?? string.Empty,
            };
            item.ExtraFields[Pelvedor.CMSListContent.ThumbnailUrlKey] = (thumb != null ? thumb.source : null) ?? picture ?? item.Url;
            item.ExtraFields["MediaID"] = id ?? string.Empty;
            DateTime date;
            if (DateTime.TryParse(created_time, out date))
                item.PublishDateTime = date;
            return item;
        }
    }
}
