using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Pelvedor.DataModel;

namespace Pelvedor.Core
{
	/// <summary>
	/// Stores content and the relations between items; changes raise ContentChanged.
	/// </summary>
	internal interface IContentRepository
	{
		CMSListContent Root { get; }

		event EventHandler<HRG> ContentChanged;

		List<CMSListContent> GetContents(DNX relation, CMSListContent parent);
		NZG Find(Guid id);
		/// <summary>
		/// Queries are limited to AMObject types.
		/// </summary>
		List<LNX> Query<TObject>(JZG<TObject> query) where TObject : AMObject;
		ENX QuerySingle<TObject>(JZG<TObject> query) where TObject : AMObject;
		object GetValue(string key, CMSListContent content);
		bool Contains(object item);
		ReadOnlyCollection<DNX> GetRelations(NZG item);
		ReadOnlyCollection<DNX> GetRelations<TObject>(JZG<TObject> query) where TObject : AMObject;
		/// <summary>
		/// Reverse relations are read from the target side.
		/// </summary>
		ReadOnlyCollection<DNX> GetReverseRelations(NZG item);
		ReadOnlyCollection<DNX> GetReverseRelations<TObject>(JZG<TObject> query) where TObject : AMObject;
		void Remove(NZG item);
		void Refresh(CMSListContent content);
	}
}
