/*
 * Declares a caching contract for CMS list content. It looks up list definitions by id, finds the
 * foreign key arguments a list needs and those still pending, runs a list for given arguments and
 * content, and refreshes or invalidates cached entries while reporting progress through an event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
    interface IDataCaching
    {
        CMSListContent Root {
            get;
        }
        event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> Progress;
        List<CMSListContent> Execute(AMForeignKey arguments, CMSListContent content);
        Pelvedor.CMSList GetListDefinition(Guid id);
        List<Pelvedor.DataModel.AMDataField> GetWebServices<T>(CMSList<T> operations) where T: AMObject;
        AMDataTable GetWebServiceCache<T>(CMSList<T> operations) where T: AMObject;
        object GetValue(string name, CMSListContent content);
        bool IsCached(object value);
        ReadOnlyCollection<AMForeignKey> GetArguments(Pelvedor.CMSList listDefinition);
        ReadOnlyCollection<AMForeignKey> GetArguments<T>(CMSList<T> operations) where T: AMObject;
        /// <summary>
        /// Pending arguments come back as the same ReadOnlyCollection of AMForeignKey that
        /// GetArguments returns.
        /// </summary>
        ReadOnlyCollection<AMForeignKey> GetPendingArguments(Pelvedor.CMSList listDefinition);
        ReadOnlyCollection<AMForeignKey> GetPendingArguments<T>(CMSList<T> operations) where T: AMObject;
        void Refresh(Pelvedor.CMSList listDefinition);
        void Invalidate(CMSListContent content);
    }
}
