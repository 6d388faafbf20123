/*
 * Declares an internal contract for CMS list content: a current content item with a change event,
 * lookup of a list by Guid, loading and refreshing, and queries for items, summaries, fields and
 * values.
 */
namespace A
{
    using System.Collections.Generic;
    using Pelvedor.DataModel;
    
    /// <summary>
    /// CMS service used to easily query / retrieve CMS content
    /// </summary>
    internal interface ICmsService
    {
        Pelvedor.CMSListContent CurrentContent { get; }
        
        /// <summary>
        /// Uses the standard EventHandler pattern, so subscribers receive the sender and a
        /// CMSListContentItemChangedEventArgs.
        /// </summary>
        event System.EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> ContentChanged;
        
        /// <summary>
        /// Returns a List that callers can modify, unlike the ReadOnlyCollection results of the
        /// field queries.
        /// </summary>
        System.Collections.Generic.List<Pelvedor.CMSListContent> GetChildContents(AMForeignKey field, Pelvedor.CMSListContent content);

        Pelvedor.CMSList FindById(System.Guid id);

        /// <summary>
        /// T is constrained to AMObject, so only typed lists of data model objects can be queried.
        /// </summary>
        System.Collections.Generic.List<AMDataField> GetItems<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;

        AMDataTable GetSummary<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        
        object GetValue(string key, Pelvedor.CMSListContent content);
        
        bool IsValid(object value);

        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> GetFields(Pelvedor.CMSList item);
        
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> GetFields<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        
        /// <summary>
        /// Like GetFields, it has one overload for an untyped CMSList and one for a typed
        /// CMSList&lt;T&gt; query.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> GetVisibleFields(Pelvedor.CMSList item);
        
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> GetVisibleFields<T>(Pelvedor.CMSList<T> query) where T : Pelvedor.DataModel.AMObject;
        
        void Load(Pelvedor.CMSList item);
        
        void Refresh(Pelvedor.CMSListContent content);
    }
}
