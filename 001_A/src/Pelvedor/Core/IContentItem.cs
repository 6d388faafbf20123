/*
 * Read-only content item with a Guid id, nullable date, and keyed content lookup.
 */
using System;

namespace Pelvedor.Core
{
	internal interface IContentItem
	{
		Guid Id { get; }
		string Title { get; }
		string Image { get; }
		string Description { get; }
		DateTime? Date { get; }
		string Url { get; }
		string Source { get; }
		CMSListContent GetContent(string key);
	}
}
