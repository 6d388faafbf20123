/*
 * Contract for reading and updating list content: it exposes the current content item, raises
 * ContentChanged with XZQ data, resolves list definitions by Guid and reads single field values.
 * Field lookups come in two forms, one taking an SAQ list and a generic one taking OAQ<T> limited
 * to AMObject types, and each form has a separate visible-fields variant.
 */
using System;
namespace A
{
    interface IContentRepository
    {
        Pelvedor.CMSListContent CurrentContent { get; }
        event EventHandler<XZQ> ContentChanged;
        System.Collections.Generic.List<Pelvedor.CMSListContent> GetRelatedContents(DEJ field, Pelvedor.CMSListContent content);
        SAQ GetListDefinition(System.Guid id);
        System.Collections.Generic.List<VEJ> GetValues<T>(OAQ<T> list) where T : Pelvedor.DataModel.AMObject;
        PEJ GetEntry<T>(OAQ<T> list) where T : Pelvedor.DataModel.AMObject;
        object GetFieldValue(string fieldName, Pelvedor.CMSListContent content);
        bool IsEmptyValue(object value);
        System.Collections.ObjectModel.ReadOnlyCollection<DEJ> GetFields(SAQ list);
        System.Collections.ObjectModel.ReadOnlyCollection<DEJ> GetFields<T>(OAQ<T> list) where T : Pelvedor.DataModel.AMObject;
        System.Collections.ObjectModel.ReadOnlyCollection<DEJ> GetVisibleFields(SAQ list);
        System.Collections.ObjectModel.ReadOnlyCollection<DEJ> GetVisibleFields<T>(OAQ<T> list) where T : Pelvedor.DataModel.AMObject;
        void Refresh(SAQ list);
        void Update(Pelvedor.CMSListContent content);
    }
}
