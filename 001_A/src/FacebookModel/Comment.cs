using System;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// A comment on a post or photo.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Comment
    {
        public string id { get; set; }
        public string message { get; set; }
        public string created_time { get; set; }
        public User from { get; set; }
        public int like_count { get; set; }
        public bool user_likes { get; set; }
        public int comment_count { get; set; }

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
    }
}
