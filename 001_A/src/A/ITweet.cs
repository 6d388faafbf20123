/*
 * Declares a tweet with id, text, author names, profile image, source, creation time, media
 * entities, retweet details and permalink. Only DisplayText and IsRead are settable.
 */
using System;
using Pelvedor;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface ITweet
	{
		long Id { get; }

		string Text { get; }

		string UserName { get; }

		string ScreenName { get; }

		string ProfileImageUrl { get; }

		string DisplayText { get; set; }

		string Source { get; }

		DateTime CreatedAt { get; }

		bool IsRead { get; set; }

		bool HasMedia { get; }

		TwitterEntity Entities { get; }

		TwitterExtendedEntity ExtendedEntities { get; }

		bool IsRetweet { get; }

		string RetweeterUserName { get; }

		string PermaLink { get; }
	}
}
