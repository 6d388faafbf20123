/*
 * Describes a content entry with id, title, image, description, optional date, subtitle and share
 * link, and a data context per reference type.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface IContentItem
	{
	    Guid ID { get; }
	    string Title { get; }
	    string Image { get; }
	    string Description { get; }
		DateTime? EntryDate { get; }
		
		string Subtitle { get; }
		
		string ShareUrl { get; }
		
		CMSListContent GetDataContext(string referenceType);
	}
}
