using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// A Graph API user or page, as the profile header and the authors of posts and comments read it.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class User
    {
        public string id { get; set; }
        public string name { get; set; }
        public string username { get; set; }
        public string about { get; set; }
        public string description { get; set; }
        public string category { get; set; }
        public string link { get; set; }
        public string website { get; set; }
        public string phone { get; set; }
        public int fan_count { get; set; }
        public int likes { get; set; }
        public int talking_about_count { get; set; }
        public Cover cover { get; set; }
        public Location location { get; set; }

        /// <summary>
        /// The profile picture of this user or page, by its id.
        /// </summary>
        public string PictureUrl
        {
            get { return string.IsNullOrEmpty(id) ? null : string.Format("https://graph.facebook.com/{0}/picture", id); }
        }
    }
}
