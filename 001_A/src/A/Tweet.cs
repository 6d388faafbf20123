/*
 * Holds one tweet as plain settable properties named like the Twitter API's JSON keys, so a
 * name-based deserializer can fill it. Preserve keeps every member from being removed by the
 * linker.
 */
using Pelvedor;

namespace A
{
	[Preserve( AllMembers = true )]
	internal sealed class Tweet
	{
		public Tweet()
		{
		}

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
