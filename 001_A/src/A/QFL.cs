/*
 * Holds one post read from JSON; the property names are written exactly like the JSON keys, so
 * they bind by name, and the user and entities properties carry the nested objects.
 */
namespace A
{
	using Pelvedor;

	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class QFL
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
