/*
 * Describes a content entry by id, title, image, description, optional date, URL and category,
 * with content looked up by key.
 */
using System;
namespace A
{
    interface IContentItem
    {
        Guid Id { get; }
        string Title { get; }
        string Image { get; }
        string Description { get; }
        DateTime? Date { get; }
        string Url { get; }
        string Category { get; }
        Pelvedor.CMSListContent GetContent(string key);
    }
}
