/*
 * Declares access to CMS content: the current content item and a change event, lookup of contents
 * under a foreign-key list, and parent, child and previous-sibling navigation. Field value reads
 * and emptiness checks are included, along with setting the current item or activating one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Android.Content;
using Android.Locations;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace A
	{
		#region interface
		internal interface ICmsContentManager
			{
				CMSListContent CurrentContent { get; }
				event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> ContentChanged; 
        List<CMSListContent> GetContents(AMForeignKey list, CMSListContent parent);

        #region GetParentContent
        Pelvedor.CMSList GetParentContent(Guid contentId); 
        #endregion

        #region List
        /// <summary>
        /// The AMObject constraint limits these generic forms to lists whose items derive from
        /// AMObject.
        /// </summary>
        List<Pelvedor.DataModel.AMDataField> GetList<T>(CMSList<T> data) where T : AMObject; 
        #endregion

        #region Single
        AMDataTable GetSingle<T>(CMSList<T> data) where T : AMObject; 
        #endregion

        #region GetValue string functions
        object GetValue
        (
          string fieldName,

          CMSListContent content
        ); 
        #endregion

        bool IsEmpty(object value);

        ReadOnlyCollection<AMForeignKey> GetChildren(Pelvedor.CMSList parent);

        #region GetParentChilds
        /// <summary>
        /// A CMSList&lt;T&gt; argument binds to this generic overload, because an exact generic
        /// match beats any conversion to the plain CMSList form.
        /// </summary>
        ReadOnlyCollection<AMForeignKey> GetChildren<T>(CMSList<T> data) where T : AMObject; 
        #endregion

        ReadOnlyCollection<AMForeignKey> GetPreviousSiblings(Pelvedor.CMSList child);

        #region GetPreviousSiblings
        ReadOnlyCollection<AMForeignKey> GetPreviousSiblings<T>(CMSList<T> data) where T : AMObject; 
        #endregion

        /// <summary>
        /// SetCurrent takes a CMSList, while Activate and CurrentContent use CMSListContent.
        /// </summary>
        void SetCurrent(Pelvedor.CMSList content);
		void Activate(CMSListContent content); 
			}
		#endregion
}
