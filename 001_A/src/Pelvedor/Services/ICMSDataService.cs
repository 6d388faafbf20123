using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Android.Content;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// CurrentCMSListContentItem is read-only. The selection is changed through
    /// SetCurrentCMSListContentItem, and CurrentCMSListContentItemChanged is the documented
    /// notification for that change. Each Resolve method comes as a non-generic CMSList overload
    /// and a generic CMSList&lt;TContentItem&gt; overload constrained to AMObject. A call with a
    /// CMSList&lt;T&gt; argument binds to the generic one, so keep the two overloads in step.
    /// LoadCMSListFromFile takes object and returns bool, while SaveCMSListToFile takes CMSList and
    /// returns nothing, so only loading reports success.
    /// </summary>
    internal partial interface ICMSDataService
    {
        /// <summary>
        /// Gets the currently selected CMS list content item.
        /// </summary>
        /// <value>The current CMS list content item.</value>
        CMSListContent CurrentCMSListContentItem { get; }

        /// <summary>
        /// Occurs when the currently selected CMS list content item has changed.
        /// </summary>
        /// <value>The current list content item changed.</value>
        event EventHandler<CMSListContentItemChangedEventArgs> CurrentCMSListContentItemChanged;

        /// <summary>
        /// Resolves the a list of related list contents by the given foreign key value.
        /// </summary>
        /// <param name="foreignKey">The foreign key.</param>
        /// <param name="currentItem">The current item.</param>
        List<CMSListContent> EvaluateForeignKey(AMForeignKey foreignKey, CMSListContent currentItem);

        /// <summary>
        /// Gets a CMS list by its GUID.
        /// </summary>
        /// <param name="cmsListId">The global unique id of the CMS list.</param>
        CMSList GetCMSListById(Guid cmsListId);

        /// <summary>
        /// Gets the <see cref="AMDataField"/> instances of the specified <see cref="CMSList{T}"/>.
        /// </summary>
        /// <param name="instance">The instance.</param>
        List<AMDataField> GetDataFieldsForCMSList<T>(CMSList<T> instance) where T : AMObject;

        /// <summary>
        /// Gets the data table for the CMS list.
        /// <see cref="AMDataTable"/>
        /// </summary>
        AMDataTable GetDataTableForCMSList<T>(CMSList<T> instance) where T : AMObject;

        /// <summary>
        /// Gets the value for the specified vitual field used in the given list content element.
        /// </summary>
        /// <param name="virtualFieldName">The virtual field.</param>
        /// <param name="contentItem">The content item.</param>
        object GetValueForVitualField(string virtualFieldName, CMSListContent contentItem);

        /// <summary>
        /// Loads the CMS list from file.
        /// </summary>
        /// <param name="cmsList">The CMS list.</param>
        bool LoadCMSListFromFile(Object cmsList);

        /// <summary>
        /// Resolves all CMS lists used in the background CMS data  for the specified <see cref="CMSList{T}"/> instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>The collection of <see cref="AMForeignKey"/> instances which were defined in the CMS list.</returns>
        ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists(CMSList instance);

        /// <summary>
        /// Resolves all CMS lists used in the background CMS data  for the specified <see cref="CMSList{T}"/> instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>The collection of <see cref="AMForeignKey"/> instances which were defined in the CMS list.</returns>
        ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists<TContentItem>(CMSList<TContentItem> instance) where TContentItem : AMObject;

        /// <summary>
        /// Resolves the related CMS lists from the CMS meta data.
        /// This is required for datalist widgets, which are related to other <see cref="CMSList"/> instances.
        /// </summary>
        /// <returns>The collection of <see cref="AMForeignKey"/> instances which were defined in the CMS list.</returns>
        ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists(CMSList instance);

        /// <summary>
        /// Resolves the related CMS lists from the CMS meta data.
        /// This is required for datalist widgets, which are related to other <see cref="CMSList"/> instances.
        /// </summary>
        /// <returns>The collection of <see cref="AMForeignKey"/> instances which were defined in the CMS list.</returns>
        ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists<TContentItem>(CMSList<TContentItem> instance) where TContentItem : AMObject;

		/// <summary>
		/// Saves the CMS list to file.
		/// </summary>
		/// <param name="cmsList">The CMS list.</param>
		void SaveCMSListToFile(CMSList cmsList);

		/// <summary>
		/// Sets the current CMS list content item.
		/// </summary>
		/// <param name="newCMSListContentItem">The new CMS list content item.</param>
		void SetCurrentCMSListContentItem(CMSListContent newCMSListContentItem);
	}
}
