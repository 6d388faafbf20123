/*
 * Contract for a social network integration that reports availability, configuration and
 * authentication, and shares text with an optional URL, given as a string or a Uri, and an
 * optional title. Recommend and Comment each target a list, a content item or an application item
 * and report back through a handler taking CompletedEventArgs. CanRecommend, CanComment and
 * CanShareContent are separate queries that answer whether each of these actions is possible.
 */
namespace A
{
    interface ISocialService
    {
        string Name { get; }
        bool IsAvailable { get; }
        bool IsConfigured { get; }
        bool IsAuthenticated { get; }
        void Share(string text);
        void Share(string text, string url);
        void Share(string text, System.Uri url);
        void Share(string text, string url, string title);
        void Share(string text, System.Uri url, string title);
        bool CanRecommend();
        void Recommend(Pelvedor.CMSList list, System.EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Recommend(Pelvedor.CMSListContent content, System.EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Recommend(Pelvedor.ApplicationItem item, System.EventHandler<Pelvedor.CompletedEventArgs> completed);
        bool CanComment();
        void Comment(Pelvedor.CMSList list, string comment, System.EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Comment(Pelvedor.CMSListContent content, string comment, System.EventHandler<Pelvedor.CompletedEventArgs> completed);
        void Comment(Pelvedor.ApplicationItem item, string comment, System.EventHandler<Pelvedor.CompletedEventArgs> completed);
        bool CanShareContent();
    }
}
