/*
 * Read-only feed entry with id, title, image, description, optional date, link and author, plus
 * content lookup by key.
 */
using System;
using Pelvedor;

namespace A
{
    internal interface IFeedItem
    {
        Guid Id { get; }
        string Title { get; }
        string Image { get; }
        string Description { get; }
        DateTime? Date { get; }
        string Link { get; }
        string Author { get; }

        CMSListContent GetContent(string key);
    }
}
