/*
 * Contract for a tweet with its id, author names and profile image, original text and display
 * text, source, creation time, media flag, entity data, retweet details and permalink. DisplayText
 * and IsExpanded are the only members that can be set.
 */
using System;
namespace A
{
    [OZQ(AllMembers = true)]
    internal interface ITweet
    {
        Int64 Id { get; }
        String UserName { get; }
        String ScreenName { get; }
        String ProfileImageUrl { get; }
        String Text { get; }
        String DisplayText { get; set; }
        String Source { get; }
        DateTime CreatedAt { get; }
        Boolean IsExpanded { get; set; }
        Boolean HasMedia { get; }
        Pelvedor.TwitterEntity Entities { get; }
        Pelvedor.TwitterExtendedEntity ExtendedEntities { get; }
        Boolean IsRetweet { get; }
        String RetweeterUserName { get; }
        String PermaLink { get; }
    }
}
