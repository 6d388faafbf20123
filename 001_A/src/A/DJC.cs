/*
 * Declares a contract over CMS list data: a read-only CMSListContent Y, a change event, lookups by
 * foreign key or Guid, and field and table access for CMSList<T> restricted to AMObject types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using Android.Support.V4.App;
using Android.Graphics;

namespace A
{
    interface DJC
    {
        CMSListContent Y { get; }

        event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> G;
        
        List<CMSListContent> I(AMForeignKey key, CMSListContent abstractParent);
        
        CMSList J(Guid objectID);
        
        /// <summary>
        /// Only AMObject-derived types can be passed through CMSList&lt;T&gt; here.
        /// </summary>
        List<AMDataField> N<T>(CMSList<T> type) where T : AMObject;
        
        AMDataTable X<T>(CMSList<T> type) where T : AMObject;
        
        /// <summary>
        /// U returns a plain object, so callers must cast its result.
        /// </summary>
        object U(string childName, CMSListContent dataObject);
        
        bool W(object cmsItem);
        
        /// <summary>
        /// Z and H each have a non-generic CMSList overload and a generic CMSList&lt;T&gt;
        /// overload, and both return ReadOnlyCollection. That type exposes no add or remove to
        /// callers.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> Z(CMSList cmsItem);
        
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> Z<T>(CMSList<T> type) where T : AMObject;
        
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> H(CMSList cmsItem);
        
        System.Collections.ObjectModel.ReadOnlyCollection<AMForeignKey> H<T>(CMSList<T> type) where T : AMObject;
        
        void Q(CMSList amObject);
        
        void O(CMSListContent cmsItem);
    }
}
