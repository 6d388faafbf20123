using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
    /// <summary>
    /// Caching of list content, rooted at Root. It reports progress through an event.
    /// </summary>
    interface IDataCaching
    {
        CMSListContent Root {
            get;
        }
        event EventHandler<PPW> Progress;
        /// <summary>
        /// This returns a list of contents for the given arguments and content.
        /// </summary>
        List<CMSListContent> Execute(USL arguments, CMSListContent content);
        LGW GetListDefinition(Guid id);
        List<MSL> GetWebServices<T>(VOL<T> operations) where T: AMObject;
        /// <summary>
        /// Operations are restricted to types derived from AMObject.
        /// </summary>
        NSL GetWebServiceCache<T>(VOL<T> operations) where T: AMObject;
        object GetValue(string name, CMSListContent content);
        /// <summary>
        /// Tells whether the given value is cached.
        /// </summary>
        bool IsCached(object value);
        ReadOnlyCollection<USL> GetArguments(LGW listDefinition);
        ReadOnlyCollection<USL> GetArguments<T>(VOL<T> operations) where T: AMObject;
        /// <summary>
        /// This is the pending form of GetArguments, with the same two overloads.
        /// </summary>
        ReadOnlyCollection<USL> GetPendingArguments(LGW listDefinition);
        ReadOnlyCollection<USL> GetPendingArguments<T>(VOL<T> operations) where T: AMObject;
        void Refresh(LGW listDefinition);
        /// <summary>
        /// Invalidate works on one content. Refresh works on a whole list definition.
        /// </summary>
        void Invalidate(CMSListContent content);
    }
}
