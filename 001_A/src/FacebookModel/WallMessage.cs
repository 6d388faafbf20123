using System;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// A post on a page's wall (feed entry).
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class WallMessage
    {
        public string id { get; set; }
        public string message { get; set; }
        public string story { get; set; }
        public string name { get; set; }
        public string caption { get; set; }
        public string description { get; set; }
        public string picture { get; set; }
        public string full_picture { get; set; }
        public string link { get; set; }
        public string source { get; set; }
        public string icon { get; set; }
        public string type { get; set; }
        public string status_type { get; set; }
        public string object_id { get; set; }
        public string created_time { get; set; }
        public string updated_time { get; set; }
        public User from { get; set; }
        public Comments comments { get; set; }
        public Likes likes { get; set; }
        public Place place { get; set; }
        public Privacy privacy { get; set; }
        public Application application { get; set; }

        /// <summary>
        /// The text of the post: its message, else the story Facebook wrote for it.
        /// </summary>
        public string Message
        {
            get { return message ?? story; }
        }

        /// <summary>
        /// created_time in local time; MinValue when it does not parse.
        /// </summary>
        public DateTime Date
        {
            get
            {
                DateTimeOffset value;
                return DateTimeOffset.TryParse(created_time, out value) ? value.LocalDateTime : DateTime.MinValue;
            }
        }

        /// <summary>
        /// The title of the attached link or photo, shown under the picture.
        /// </summary>
        public string PictureName
        {
            get { return name; }
        }

        public bool HasPicture
        {
            get { return !string.IsNullOrEmpty(picture); }
        }

        /// <summary>
        /// Photo posts show their picture over the full width; other posts a thumbnail.
        /// </summary>
        public bool BigPicture
        {
            get { return type == "photo"; }
        }

        public int LikeCount
        {
            get { return likes != null ? likes.count : 0; }
        }

        public int CommentCount
        {
            get { return comments != null ? comments.count : 0; }
        }
    }
}
