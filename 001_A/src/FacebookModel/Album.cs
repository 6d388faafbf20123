using System;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// A photo album of a page.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Album
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string link { get; set; }
        public string created_time { get; set; }
        public string updated_time { get; set; }
        public int count { get; set; }
        public User from { get; set; }
        public Cover_Photo cover_photo { get; set; }

        /// <summary>
        /// The album as a folder entry: its name and description, its cover picture as Url and
        /// "ThumbnailUrl", and its id as "albumId", the property the photos source reads.
        /// </summary>
        internal Pelvedor.CMSListContent ToCmsItem()
        {
            string cover = cover_photo != null && !string.IsNullOrEmpty(cover_photo.id)
                ? string.Format("https://graph.facebook.com/{0}/picture", cover_photo.id)
                : string.Empty;
            var item = new Pelvedor.CMSListContent
            {
                Name = name ?? string.Empty,
                Description = description ?? string.Empty,
                Url = cover,
            };
            item.ExtraFields[Pelvedor.CMSListContent.ThumbnailUrlKey] = cover;
            item.ExtraFields["albumId"] = id ?? string.Empty;
            item.ExtraFields["count"] = count;
            DateTime date;
            if (DateTime.TryParse(created_time, out date))
                item.PublishDateTime = date;
            return item;
        }
    }
}
