#if __UNIFIED__
using Foundation;
#else
using MonoTouch.Foundation;
#endif
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// One status of a Twitter timeline or search answer. The Name values must match the JSON keys
	/// exactly. For a retweet, User, Text and the media are those of the retweeted status, and
	/// OriginalUser is the account that retweeted it.
	/// </summary>
	[Serializable]
	[DataContract(Name = "status")]
	[Preserve(AllMembers = true)]
	class Tweet : ITweet
	{
		const string TwitterDateFormat = "ddd MMM dd HH:mm:ss zzz yyyy";

		[DataMember(Name = "id")]
		public long ID { get; set; }

		[DataMember(Name = "id_str")]
		public string IdStr { get; set; }

		/// <summary>
		/// Settable: screens replace the shortened links in it by their display text.
		/// </summary>
		[DataMember(Name = "text")]
		public string Text { get; set; }

		[DataMember(Name = "created_at")]
		public string CreatedAt { get; set; }

		/// <summary>
		/// The account the status came with: for a retweet the retweeter.
		/// </summary>
		[DataMember(Name = "user")]
		public User OriginalUser { get; set; }

		[DataMember(Name = "retweeted_status")]
		public Tweet RetweetedStatus { get; set; }

		[DataMember(Name = "entities")]
		public TweetEntities Entities { get; set; }

		[DataMember(Name = "extended_entities")]
		public TweetExtendedEntities ExtendedEntities { get; set; }

		[DataMember(Name = "favorited")]
		public bool Favorited { get; set; }

		[DataMember(Name = "retweet_count")]
		public long RetweetCount { get; set; }

		[DataMember(Name = "favorite_count")]
		public long FavoriteCount { get; set; }

		/// <summary>
		/// A retweet shows the retweeted status: its text and its media.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context)
		{
			if (RetweetedStatus != null)
			{
				Text = RetweetedStatus.Text;
				Entities = RetweetedStatus.Entities ?? Entities;
				ExtendedEntities = RetweetedStatus.ExtendedEntities ?? ExtendedEntities;
			}
		}

		/// <summary>
		/// The author shown: the retweeted status's author for a retweet.
		/// </summary>
		public User User
		{
			get { return RetweetedStatus != null && RetweetedStatus.OriginalUser != null ? RetweetedStatus.OriginalUser : OriginalUser; }
		}

		/// <summary>
		/// created_at ("Wed Aug 27 13:08:45 +0000 2008") in local time; MinValue when it does not parse.
		/// </summary>
		public DateTime TimeStamp
		{
			get
			{
				DateTimeOffset value;
				if (CreatedAt != null && DateTimeOffset.TryParseExact(CreatedAt, TwitterDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out value))
					return value.LocalDateTime;
				return DateTime.MinValue;
			}
		}

		public bool IsRetweet
		{
			get { return RetweetedStatus != null; }
		}

		public string RetweeterUserName
		{
			get { return IsRetweet && OriginalUser != null ? OriginalUser.Name : null; }
		}

		List<ExtendedMediaEntity> MediaOfType(params string[] types)
		{
			if (ExtendedEntities == null || ExtendedEntities.media == null)
				return new List<ExtendedMediaEntity>();
			return ExtendedEntities.media.Where(m => m != null && types.Contains(m.Type)).ToList();
		}

		public List<ExtendedMediaEntity> Photos
		{
			get { return MediaOfType("photo"); }
		}

		/// <summary>
		/// Videos and animated GIFs, both played from their video_info variants.
		/// </summary>
		public List<ExtendedMediaEntity> Videos
		{
			get { return MediaOfType("video", "animated_gif"); }
		}

		#region ITweet

		public string UserIcon
		{
			get { return User != null ? User.ProfileImageUrl : null; }
		}

		public string UserRealNameLabel
		{
			get { return User != null ? User.Name : null; }
		}

		public string UserNameLabel
		{
			get { return User != null ? "@" + User.ScreenName : null; }
		}

		public string TwitterBericht
		{
			get { return Text; }
		}

		public string RefurnishedTwitterBericht { get; set; }

		public DateTime Datum
		{
			get { return TimeStamp; }
		}

		/// <summary>
		/// Only a status the service knows (one with an id) can be marked favourite.
		/// </summary>
		public bool CanFavorite
		{
			get { return ID != 0; }
		}

		TwitterEntity ITweet.Entitie
		{
			get { return Entities; }
		}

		TwitterExtendedEntity ITweet.ExtendedEntities
		{
			get { return ExtendedEntities; }
		}

		public string PermaLink
		{
			get { return User == null ? null : string.Format("https://twitter.com/{0}/status/{1}", User.ScreenName, IdStr ?? ID.ToString(CultureInfo.InvariantCulture)); }
		}

		#endregion
	}
}
