using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// One medium of a post's attachment: its kind, its own picture link and, for photos, the photo
    /// with its renditions.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Medium
    {
        public string type { get; set; }
        public string src { get; set; }
        public string href { get; set; }
        public string alt { get; set; }
        public Photo photo { get; set; }
    }
}
