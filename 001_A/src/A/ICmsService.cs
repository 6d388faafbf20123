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
        
        event System.EventHandler<CNA> ContentChanged;
        
        System.Collections.Generic.List<Pelvedor.CMSListContent> GetChildContents(GJQ field, Pelvedor.CMSListContent content);

        AQA FindById(System.Guid id);

        /// <summary>
        /// Every generic member here constrains T to AMObject, so queries over any other type are
        /// rejected at compile time.
        /// </summary>
        System.Collections.Generic.List<UJQ> GetItems<T>(KMA<T> query) where T : Pelvedor.DataModel.AMObject;

        HJQ GetSummary<T>(KMA<T> query) where T : Pelvedor.DataModel.AMObject;
        
        object GetValue(string key, Pelvedor.CMSListContent content);
        
        /// <summary>
        /// Takes object, so value-type arguments are boxed on each call.
        /// </summary>
        bool IsValid(object value);

        /// <summary>
        /// Field lookups return ReadOnlyCollection, so callers cannot add or remove fields through
        /// the returned list.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<GJQ> GetFields(AQA item);
        
        System.Collections.ObjectModel.ReadOnlyCollection<GJQ> GetFields<T>(KMA<T> query) where T : Pelvedor.DataModel.AMObject;
        
        System.Collections.ObjectModel.ReadOnlyCollection<GJQ> GetVisibleFields(AQA item);
        
        System.Collections.ObjectModel.ReadOnlyCollection<GJQ> GetVisibleFields<T>(KMA<T> query) where T : Pelvedor.DataModel.AMObject;
        
        void Load(AQA item);
        
        void Refresh(Pelvedor.CMSListContent content);
    }
}
