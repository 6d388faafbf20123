#if __UNIFIED__
using Foundation;
#else
using MonoTouch.Foundation;
#endif
using System;
using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// A Twitter account as the timeline answers carry it under "user". The Name values must match
	/// the JSON keys exactly.
	/// </summary>
	[Serializable]
	[DataContract(Name = "user")]
	[Preserve(AllMembers = true)]
	class User
	{
		[DataMember(Name = "id")]
		public long ID { get; set; }

		[DataMember(Name = "id_str")]
		public string IdStr { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "screen_name")]
		public string ScreenName { get; set; }

		[DataMember(Name = "description")]
		public string Description { get; set; }

		[DataMember(Name = "location")]
		public string Location { get; set; }

		[DataMember(Name = "url")]
		public string Url { get; set; }

		[DataMember(Name = "profile_image_url_https")]
		public string ProfileImageUrl { get; set; }

		/// <summary>
		/// Base URL of the account's banner; a size suffix such as "/web" picks the rendition.
		/// </summary>
		[DataMember(Name = "profile_banner_url")]
		public string ProfileBannerURL { get; set; }

		[DataMember(Name = "followers_count")]
		public int NumberOfFollowers { get; set; }

		[DataMember(Name = "friends_count")]
		public int NumberOfFriends { get; set; }

		[DataMember(Name = "statuses_count")]
		public int NumberOfTweets { get; set; }

		[DataMember(Name = "verified")]
		public bool Verified { get; set; }
	}
}
