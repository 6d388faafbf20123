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
    }
}
