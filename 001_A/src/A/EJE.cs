/*
 * Describes a tweet-like item with a long id, text fields, a date, retweet details, a permalink
 * and entity objects. Only R and O have setters; every other member is read-only.
 */
using System;
using Pelvedor;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface EJE
    {
        long I { get; }
        string W { get; }
        string V { get; }
        string J { get; }
        string Q { get; }
        string R { get; set; }
        string D { get; }
        DateTime Z { get; }
        bool O { get; set; }
        bool T { get; }
        TwitterEntity H { get; }
        TwitterExtendedEntity N { get; }
        bool IsRetweet { get; }
        string RetweeterUserName { get; }
        string PermaLink { get; }
    }
}
