using System;
using Pelvedor;

namespace A
{
    /// <summary>
    /// Check the CanShare flags and IsAvailable before calling Share, Post or Comment.
    /// </summary>
    internal interface IShareService
    {
        string Name { get; }
        bool CanShareText { get; }
        bool CanShareLink { get; }
        bool CanShareItem { get; }

        void Share(string text);
        void Share(string text, string url);
        void Share(string text, Uri url);
        void Share(string text, string url, string subject);
        void Share(string text, Uri url, string subject);
        bool CanPost();
        /// <summary>
        /// Post and Comment report their result through the completed handler.
        /// </summary>
        void Post(PKR item, EventHandler<KHE> completed);
        void Post(CMSListContent content, EventHandler<KHE> completed);
        void Post(GKR context, EventHandler<KHE> completed);
        bool CanComment();
        void Comment(PKR item, string text, EventHandler<KHE> completed);
        void Comment(CMSListContent content, string text, EventHandler<KHE> completed);
        void Comment(GKR context, string text, EventHandler<KHE> completed);
        bool IsAvailable();
    }
}
