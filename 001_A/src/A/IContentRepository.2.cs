/*
 * Contract for walking a content tree from RootContent. It covers children by LHE type, items by
 * Guid, groups and details from XKR queries, and values by key. It also gives the child and parent
 * LHE types of an item or query, and declares a ContentChanged event carrying SYR arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
    internal interface IContentRepository
    {
        CMSListContent RootContent { get; }

        event EventHandler<SYR> ContentChanged;

        List<CMSListContent> GetChildren(LHE type, CMSListContent parent);
        PKR GetItem(Guid id);
        List<GHE> GetGroups<T>(XKR<T> query) where T : AMObject;
        DHE GetDetails<T>(XKR<T> query) where T : AMObject;
        object GetValue(string key, CMSListContent content);
        bool IsValid(object value);
        ReadOnlyCollection<LHE> GetChildTypes(PKR item);
        ReadOnlyCollection<LHE> GetChildTypes<T>(XKR<T> query) where T : AMObject;
        ReadOnlyCollection<LHE> GetParentTypes(PKR item);
        ReadOnlyCollection<LHE> GetParentTypes<T>(XKR<T> query) where T : AMObject;
        void Select(PKR item);
        void Navigate(CMSListContent content);
    }
}
