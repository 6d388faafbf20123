using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Android.Content;
using Android.Locations;
using Android.Widget;

using Pelvedor;
using Pelvedor.Data;
using Pelvedor.DataModel;
using Pelvedor.Dialogs;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace A
	{
		#region interface
		/// <summary>
		/// Navigates CMS content trees: parents, children, siblings and the current item.
		/// </summary>
		internal interface ICmsContentManager
			{
				CMSListContent CurrentContent { get; }
				/// <summary>
				/// Raised when the current content changes.
				/// </summary>
				event EventHandler<GQJ> ContentChanged; 
        List<CMSListContent> GetContents(EGJ list, CMSListContent parent);

        #region GetParentContent
        XND GetParentContent(Guid contentId); 
        #endregion

        #region List
        List<OGJ> GetList<T>(NND<T> data) where T : AMObject; 
        #endregion

        #region Single
        FGJ GetSingle<T>(NND<T> data) where T : AMObject; 
        #endregion

        #region GetValue string functions
        object GetValue
        (
          string fieldName,

          CMSListContent content
        ); 
        #endregion

        /// <summary>
        /// Decides whether a field value counts as empty.
        /// </summary>
        bool IsEmpty(object value);

        ReadOnlyCollection<EGJ> GetChildren(XND parent);

        #region GetParentChilds
        ReadOnlyCollection<EGJ> GetChildren<T>(NND<T> data) where T : AMObject; 
        #endregion

        ReadOnlyCollection<EGJ> GetPreviousSiblings(XND child);

        #region GetPreviousSiblings
        ReadOnlyCollection<EGJ> GetPreviousSiblings<T>(NND<T> data) where T : AMObject; 
        #endregion

        void SetCurrent(XND content);
		/// <summary>
		/// Makes the content active, which is separate from SetCurrent.
		/// </summary>
		void Activate(CMSListContent content); 
			}
		#endregion
}
