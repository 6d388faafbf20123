/*
 * Plain data holder for one tweet, with its ids, text, reply fields, retweet details and nested
 * User and RetweetedEntities objects. Preserve with AllMembers = true asks the linker to keep
 * every property, which members reached only through reflection need.
 */
using Pelvedor;

namespace A
{
    [Preserve(AllMembers = true)]
    internal sealed class Tweet
    {
        public string created_at { get; set; }

        public long id { get; set; }

        public string id_str { get; set; }

        public string text { get; set; }

        public string source { get; set; }

        public bool truncated { get; set; }

        public string in_reply_to_status_id_str { get; set; }

        public string in_reply_to_user_id_str { get; set; }

        public string in_reply_to_screen_name { get; set; }

        public User user { get; set; }

        public long retweet_count { get; set; }

        public RetweetedEntities entities { get; set; }

        public bool retweeted { get; set; }
    }
}
