/*
 * Declares a read-mostly view of a tweet covering identity, text, author, source, timestamp,
 * entities and retweet details; only DisplayText and IsRead are settable, so consumers can adjust
 * presentation and read state.
 */
using System;
using Pelvedor;

namespace  A{
	
	[SMQ(AllMembers=true)]
	internal interface ITweet {
		long Id { get; }
		string Text { get; }
		string UserName { get; }
		string ScreenName { get; }
		string ProfileImageUrl { get; }
		string DisplayText { get; set; }
		
		string Source { get; }
		DateTime CreatedAt { get; }
		
		bool IsRead { get; set; }
		
		bool IsFavorited { get; }
		
		TwitterEntity Entities { get; }
		
		TwitterExtendedEntity ExtendedEntities { get; }

		bool IsRetweet { get; }

		string RetweeterUserName { get; }

		string PermaLink { get; }

	}
}
