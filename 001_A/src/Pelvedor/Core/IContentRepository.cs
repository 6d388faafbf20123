/*
 * Contract for a content store rooted at Root that raises ContentChanged and answers lookups:
 * child contents along a foreign-key relation, items by Guid, typed queries returning data fields
 * or a single table, and values by key. Relations come in forward and reverse forms, each for a
 * plain item or a typed query, and every typed overload requires TObject to derive from AMObject.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Pelvedor.DataModel;

namespace Pelvedor.Core
{
	internal interface IContentRepository
	{
		CMSListContent Root { get; }

		event EventHandler<Services.CMSListContentItemChangedEventArgs> ContentChanged;

		List<CMSListContent> GetContents(AMForeignKey relation, CMSListContent parent);
		Pelvedor.CMSList Find(Guid id);
		List<AMDataField> Query<TObject>(CMSList<TObject> query) where TObject : AMObject;
		AMDataTable QuerySingle<TObject>(CMSList<TObject> query) where TObject : AMObject;
		object GetValue(string key, CMSListContent content);
		bool Contains(object item);
		ReadOnlyCollection<AMForeignKey> GetRelations(Pelvedor.CMSList item);
		ReadOnlyCollection<AMForeignKey> GetRelations<TObject>(CMSList<TObject> query) where TObject : AMObject;
		ReadOnlyCollection<AMForeignKey> GetReverseRelations(Pelvedor.CMSList item);
		ReadOnlyCollection<AMForeignKey> GetReverseRelations<TObject>(CMSList<TObject> query) where TObject : AMObject;
		void Remove(Pelvedor.CMSList item);
		void Refresh(CMSListContent content);
	}
}
