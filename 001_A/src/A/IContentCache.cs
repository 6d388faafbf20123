/*
 * Content is reached from Root, by list Guid, by foreign-key definition under a parent, or by a
 * string path; ContentChanged signals item changes, and Invalidate and Remove act on a list or a
 * single item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace A {
    /// <summary>
    ///     This interface acts as the base for all caching and retrieving CMS content, locally or remote.
    /// </summary>
    internal interface IContentCache {
        Pelvedor.CMSListContent Root { get; }
        event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> ContentChanged;
        List<Pelvedor.CMSListContent> GetItems(Pelvedor.DataModel.AMForeignKey definition, Pelvedor.CMSListContent parent);
        Pelvedor.CMSList GetList(Guid id);
        /// <summary>
        /// The constraint limits typed queries to CMSList&lt;T&gt; where T is AMObject or derives
        /// from it.
        /// </summary>
        List<Pelvedor.DataModel.AMDataField> GetFields<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        Pelvedor.DataModel.AMDataTable GetContent<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        object GetValue(string path, Pelvedor.CMSListContent content);
        bool IsCached(object value);
        /// <summary>
        /// Definition lookups come as general and Local pairs, each for an untyped CMSList or a
        /// typed query, and both return read-only collections.
        /// </summary>
        ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetDefinitions(Pelvedor.CMSList list);
        ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetDefinitions<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetLocalDefinitions(Pelvedor.CMSList list);
        ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetLocalDefinitions<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        void Invalidate(Pelvedor.CMSList list);
        void Remove(Pelvedor.CMSListContent content);
    }
}
