/*
 * Contract for a social network integration: availability and login state, posting, liking and
 * commenting on CMS lists, content items or application items, and signing out.
 */
using System;

namespace A
{
    internal interface ISocialNetwork
    {
        string Name { get; }
        bool IsAvailable { get; }
        bool IsLoggedIn { get; }
        bool CanPost { get; }
        void Post(string message);
        /// <summary>
        /// Post overloads take the link as a string or a Uri, and each form can also take an image
        /// URL string.
        /// </summary>
        void Post(string message, string link);
        void Post(string message, Uri link);
        void Post(string message, string link, string imageUrl);
        void Post(string message, Uri link, string imageUrl);
        bool CanLike();
        /// <summary>
        /// Like and Comment report through an EventHandler&lt;CompletedEventArgs&gt;; CanLike and
        /// CanComment are methods, not properties like CanPost.
        /// </summary>
        void Like(Pelvedor.CMSList item, EventHandler<Pelvedor.CompletedEventArgs> onCompleted);
        void Like(Pelvedor.CMSListContent item, EventHandler<Pelvedor.CompletedEventArgs> onCompleted);
        void Like(Pelvedor.ApplicationItem item, EventHandler<Pelvedor.CompletedEventArgs> onCompleted);
        bool CanComment();
        void Comment(Pelvedor.CMSList item, string comment, EventHandler<Pelvedor.CompletedEventArgs> onCompleted);
        void Comment(Pelvedor.CMSListContent item, string comment, EventHandler<Pelvedor.CompletedEventArgs> onCompleted);
        void Comment(Pelvedor.ApplicationItem item, string comment, EventHandler<Pelvedor.CompletedEventArgs> onCompleted);
        bool SignOut();
    }
}
