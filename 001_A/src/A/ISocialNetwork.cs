using System;

namespace A
{
    /// <summary>
    /// A social network that can post, like, comment and sign out.
    /// </summary>
    internal interface ISocialNetwork
    {
        string Name { get; }
        /// <summary>
        /// IsAvailable tells whether the network can be used at all, while IsLoggedIn tells whether
        /// a user session exists.
        /// </summary>
        bool IsAvailable { get; }
        bool IsLoggedIn { get; }
        /// <summary>
        /// Check this before calling Post, and check CanLike and CanComment before calling Like and
        /// Comment.
        /// </summary>
        bool CanPost { get; }
        void Post(string message);
        void Post(string message, string link);
        void Post(string message, Uri link);
        void Post(string message, string link, string imageUrl);
        void Post(string message, Uri link, string imageUrl);
        bool CanLike();
        /// <summary>
        /// onCompleted receives the outcome of the call, and the overloads accept different kinds
        /// of content item.
        /// </summary>
        void Like(LJL item, EventHandler<IPL> onCompleted);
        void Like(Pelvedor.CMSListContent item, EventHandler<IPL> onCompleted);
        void Like(GPL item, EventHandler<IPL> onCompleted);
        bool CanComment();
        void Comment(LJL item, string comment, EventHandler<IPL> onCompleted);
        void Comment(Pelvedor.CMSListContent item, string comment, EventHandler<IPL> onCompleted);
        void Comment(GPL item, string comment, EventHandler<IPL> onCompleted);
        /// <summary>
        /// Returns whether the sign out succeeded.
        /// </summary>
        bool SignOut();
    }
}
