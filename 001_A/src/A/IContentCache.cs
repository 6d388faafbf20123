using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace A {
    /// <summary>
    ///     This interface acts as the base for all caching and retrieving CMS content, locally or remote.
    /// </summary>
    internal interface IContentCache {
        /// <summary>
        /// Root of the cached content tree.
        /// </summary>
        Pelvedor.CMSListContent Root { get; }
        /// <summary>
        /// Raised whenever cached content changes.
        /// </summary>
        event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> ContentChanged;
        List<Pelvedor.CMSListContent> GetItems(DFN definition, Pelvedor.CMSListContent parent);
        LJL GetList(Guid id);
        List<Pelvedor.DataModel.AMDataField> GetFields<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        XFN GetContent<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        object GetValue(string path, Pelvedor.CMSListContent content);
        /// <summary>
        /// Tells whether the value is already held in the cache.
        /// </summary>
        bool IsCached(object value);
        ReadOnlyCollection<DFN> GetDefinitions(LJL list);
        ReadOnlyCollection<DFN> GetDefinitions<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        /// <summary>
        /// The local variants return only definitions that are cached on the device.
        /// </summary>
        ReadOnlyCollection<DFN> GetLocalDefinitions(LJL list);
        ReadOnlyCollection<DFN> GetLocalDefinitions<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        /// <summary>
        /// Marks the list as stale, so it is fetched again.
        /// </summary>
        void Invalidate(LJL list);
        void Remove(Pelvedor.CMSListContent content);
    }
}
