/*
 * Contract for one named sharing channel. Capability flags and checks sit beside actions that
 * share text with an optional link and subject, post an item, content or application context, or
 * comment on them.
 */
using System;
using Pelvedor;

namespace A
{
    internal interface IShareService
    {
        string Name { get; }
        bool CanShareText { get; }
        bool CanShareLink { get; }
        bool CanShareItem { get; }

        void Share(string text);
        void Share(string text, string url);
        /// <summary>
        /// Each link-taking Share overload comes in a string form and a Uri form with otherwise
        /// matching parameters.
        /// </summary>
        void Share(string text, Uri url);
        void Share(string text, string url, string subject);
        void Share(string text, Uri url, string subject);
        bool CanPost();
        void Post(Pelvedor.CMSList item, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Post(CMSListContent content, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Post(Pelvedor.ApplicationItem context, EventHandler<Pelvedor.CompletedEventArgs> completed);
        bool CanComment();
        void Comment(Pelvedor.CMSList item, string text, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Comment(CMSListContent content, string text, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Comment(Pelvedor.ApplicationItem context, string text, EventHandler<Pelvedor.CompletedEventArgs> completed);
        bool IsAvailable();
    }
}
