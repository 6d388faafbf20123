/*
 * Read-only view of a tweet: identity, text, author names and image, source, creation time, media
 * and entities, retweet details and permalink. Only DisplayText and IsRead can be set, letting
 * consumers change the shown text and read state.
 */
using System;
namespace A
{
    [OAJ(AllMembers = true)]
    interface ITweet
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
        Pelvedor.TwitterEntity Entities { get; }
        Pelvedor.TwitterExtendedEntity ExtendedEntities { get; }
        bool IsRetweet { get; }
        string RetweeterUserName { get; }
        string PermaLink { get; }
    }
}
