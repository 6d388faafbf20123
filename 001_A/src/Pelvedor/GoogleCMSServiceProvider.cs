/*
 * Serves CMS list data from the ContentManager's application info. It looks up lists, data fields
 * and data tables by id, and follows column references between lists. It fetches a list's rows
 * through INet, with a cached CSV file as fallback, and computes derived field values such as a
 * distance. The ContentManager is resolved lazily in some methods and fresh from the
 * ServiceLocator in others. A private lock guards the active list content, and changes to it raise
 * CurrentCmsListChanged after the lock is released.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Data;

using Pelvedor.IoC;
using Pelvedor.DataModel;

using Newtonsoft.Json;

namespace Pelvedor
{
    [Register(typeof(ICmsListContentProvider), RegistrationType.Singleton)]
    internal sealed partial class GoogleCMSServiceProvider : ICmsListContentProvider
    {
        /// <summary>
        /// Lock object used by both the ActiveListContent getter and SetActiveListContent.
        /// </summary>
        private readonly object sync;
        private CMSListContent activeListContent;
        /// <summary>
        /// Resolved on first access; the true flag makes the Lazy initialization thread-safe, so
        /// concurrent first callers share one resolved instance.
        /// </summary>
        private readonly Lazy<ContentManager> contentManager;
        
        public GoogleCMSServiceProvider()
        {
            this.contentManager = new Lazy<ContentManager>(ServiceLocator.Instance.Resolve<ContentManager>, true);
            this.sync = new object();
        }

        public CMSListContent ActiveListContent
        {
            get
            {
                lock (this.sync)
                    return this.activeListContent;
            }
        }

        /// <summary>
        /// Raised by SetActiveListContent only when the stored reference really changes.
        /// </summary>
        public event EventHandler<CurrentCmsListChangedEventArgs> CurrentCmsListChanged;

        /// <summary>
        /// returns the entries of the related list that refer to the given entry
        /// </summary>
        public List<CMSListContent> GetCmsListReferringTo(ColumnReference reference, CMSListContent listContent)
        {
            AHelper.Debug("GetCmsListReferringTo() => jrc : {0}", reference);
            AHelper.Debug("GetCmsListReferringTo() => zl : {0}", listContent);

            // If the reference is referred to by a foreign list, or the item belongs to the
            // foreign list, the item is on the foreign side. Rows are then searched in the local
            // list, comparing their foreign-column value with the item's local-column value.
            // Otherwise the foreign list is searched with the columns swapped. With object.Equals,
            // two null values count as a match.
            if (reference.IsRefferedByForeignCMSList || reference.ForeignCmsList.IndexOf(listContent) >= 0)
            {
                return reference.LocalCmsList.Where(t => object.Equals(t.GetValue(reference.ForeignColumn.Name), listContent.GetValue(reference.LocalColumn.Name))).ToList();
            }
            return reference.ForeignCmsList.Where(t => object.Equals(t.GetValue(reference.LocalColumn.Name), listContent.GetValue(reference.ForeignColumn.Name))).ToList();
        }

        public CMSList GetCMSList(Guid id)
        {
            AHelper.Debug("GetCMSList() => id : ", id);

            var cmsData = this.contentManager.Value.applicationInfo.CmsData;
            // With no CMS data loaded there is nothing to search, so null is returned before
            // locking.
            if (cmsData == null)
                return null;

            lock(cmsData)
                return cmsData.GetOrDefault(id);
        }

        public DataField GetDataField(CMSListContent listContent)
        {
            AHelper.Debug("GetDataField() => listContent", listContent);

            var applicationInfo = this.contentManager.Value.applicationInfo;
            if (applicationInfo == null)
                return null;

            // The key is checked first, so an unknown list id is logged and yields null.
            if (applicationInfo.CmsData.ContainsKey(listContent.CMSListId))
            {
                CMSList cmsList;
                lock (applicationInfo.CmsData)
                    cmsList = applicationInfo.CmsData[listContent.CMSListId];

                // Every occurrence of DataFieldNamePrefix is removed from the item name, and the
                // rest is matched case-insensitively. For example, the prefix followed by "Price"
                // matches a field named "price".
                string fieldName = listContent.Name.Replace(CMSListExtensions.DataFieldNamePrefix, string.Empty);

                return cmsList.DataFields.FirstOrDefault(x => x.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
            }

            ALogHelper.DebugException("Couldn't find CMSList {0}.", listContent.CMSListId);
            return null;
        }

        public List<DataField> GetDataField<T>(CmsListBase<T> list) where T : AMObject
        {
            AHelper.Debug("GetDataField() => ma : {0}", list);

            var applicationInfo = this.contentManager.Value.applicationInfo;
            
            if(applicationInfo == null)
                return null;

            // Lists without a DataTableId have no table to match, so null is returned rather than
            // an empty list.
            if(!list.DataTableId.HasValue)
                return null;

            // note: DataFields is a flat list of all datafields, so we don't care about CMSList, but just datatable compliance
            return applicationInfo.DataFields.Where(p => p.DataTableId == list.DataTableId.Value).ToList();
        }

        /// <summary>
        /// returns the DataTable of an AF element to fetch its DataFields
        /// </summary>
        public DataTableInfo GetDataTable<T>(CmsListBase<T> list) where T : AMObject
        {
            AHelper.Debug("GetDataTable() => ma : {0}", list);

            var applicationInfo = this.contentManager.Value.applicationInfo;

            if(applicationInfo == null)
                return null;

            if(!list.DataTableId.HasValue)
                return null;

            // First table whose Id equals the list's DataTableId, or null if none does.
            return applicationInfo.DataTables.FirstOrDefault(p => p.Id == list.DataTableId.Value);
        }

        public bool SynchronizeCmsList(object cmsList)
        {
            // ContentManager is resolved here from the ServiceLocator rather than through the lazy
            // field.
            var applicationInfo = ServiceLocator.Instance.Resolve<ContentManager>().applicationInfo;
            if(applicationInfo == null)
                return false;

            var typedCmsList = cmsList as CMSList;
            if(typedCmsList == null)
                return false;

            // The request URL is built by formatting the list id into Net.ap_app03.
            string url = string.Format(Net.ap_app03, typedCmsList.Id);

            System.Data.DataTable newChild = null;
            try
            {
                // First attempt: fetch the list as a DataTable through INet, passing the JSON date
                // format and the application info.
                newChild = Pelvedor.IoC.ServiceLocator.Instance.Resolve<INet>().GetJObjectAsync<System.Data.DataTable>(url, JsonProviders.DateFormat, applicationInfo);
            }
            catch
            {
                // On any exception the cached file for the same URL is tried instead. The callback
                // receives a file path and parses its CSV content into a new DataTable.
                ALogHelper.Debug("Couldn't download CMSList Menu.", url);

                try
                {
                    IO.FileWithCacheExpiration(applicationInfo, url,
                        path =>
                    {
                        var dataTable = new System.Data.DataTable();
                        CsvReader.Read(File.OpenRead(path), dataTable);
                        newChild = dataTable;
                    });
                }
                catch
                {
                    // If the fallback throws as well, newChild stays null and the method takes the
                    // no-table path at the end.
                    newChild = null;
                }
            }

            if(newChild != null)
            {
                try
                {
                    // Rebuilds the facet for the new table under a timed log entry. An exception
                    // here goes to ADebug.Assert and does not stop the rows from being added.
                    using (new Log.Duration(string.Format("Recreated Facet of CMSList {0}", newChild.TableName)))
                    {
                        MObject.ReCreateFacet(newChild);
                    }
                }
                catch (Exception ex)
                {
                    ADebug.Assert(ex);
                }

                // Converts the table rows into CMSListContent items using the ListContent
                // resource, appends them to the list and then normalizes it.
                typedCmsList.AddRange(CmsListBase<CMSListContent>.FromArray<CMSListContent>(newChild, Pelvedor.DataStructures.Resources.ListContent));

                typedCmsList = typedCmsList.Normalize();

                return true;
            }

            // Neither source produced a table, so CancelDownloadWithOldFile runs for the URL.
            // Because of the && false, the method returns false whatever that call yields.
            return IO.CancelDownloadWithOldFile(applicationInfo, url) && false;
        }

        public object GetFieldValue(string name, CMSListContent listItem)
        {
            AHelper.Debug("GetFieldValue() => name : {0}, listItem : {1}", name, listItem);

            var applicationItem = ServiceLocator.Instance.Resolve<ContentManager>().applicationInfo;

            CMSList cmsList;
            lock (applicationItem.CmsData)
                cmsList = applicationItem.CmsData.GetOrDefault(listItem.CMSListId);

            if(cmsList == null)
            {
                ALogHelper.DebugException("Couldn't find CMSList for notification.");
                return null;
            }

            // Drops the first three characters of the trimmed name, so "xyzCalculatedDistance"
            // becomes "CalculatedDistance". A trimmed name shorter than three characters makes
            // Remove throw.
            string fieldName = name.Trim().Remove(0, 3);
            if(string.IsNullOrEmpty(fieldName))
            {
                ALogHelper.DebugException("no fieldname provided for notification");
                return null;
            }
            // The name is compared in lower case. Only calculateddistance is handled; any other
            // name falls through to return null.
            switch(fieldName.ToLower())
            {
                case "calculateddistance":
                    var currentItem = ServiceLocator.Instance.Resolve<ApplicationItem>();
                    // Uses the current item if its widget id already equals AF.QC, otherwise the
                    // item returned by WithWidgetId for AF.QC.
                    var applicationCenterMapFields = string.Equals(currentItem.WidgetId, AF.QC, StringComparison.OrdinalIgnoreCase) ? currentItem : currentItem.WithWidgetId(AF.QC, true);
                    // The latitude field name comes from the item's HS.HY value. If it contains
                    // the string from JU.JY.HV(123844), it is split on '.' and only the last
                    // segment is kept, so "a.b.lat" gives "lat".
                    string fromField11 = applicationCenterMapFields != null ? applicationCenterMapFields[HS.HY] : string.Empty;
                    if(fromField11 != null)
                    {
                        if(fromField11.Contains(JU.JY.HV(123844)))
                        {
                            string[] splitted = fromField11.Split(new char[] { '.' });
                            fromField11 = splitted.Last();
                        }
                    }
                    // With no configured name, AutoDetectFieldName looks for a Latitude-typed
                    // field. If that also finds nothing, no distance can be computed and null is
                    // returned.
                    if(string.IsNullOrEmpty(fromField11))
                        fromField11 = CMSListExtensions.AutoDetectFieldName(cmsList, field => field.DataTypeId == DataFieldTypes.Latitude, 3);
                    if(string.IsNullOrEmpty(fromField11))
                        return null;

                    // Same steps for the longitude field, using HS.HZ and Longitude-typed fields.
                    string toField11 = applicationCenterMapFields != null ? applicationCenterMapFields[HS.HZ] : string.Empty;
                    if(toField11 != null)
                    {
                        if(toField11.Contains(JU.JY.HV(123844)))
                        {
                            string[] splitted = toField11.Split(new char[] { '.' });
                            toField11 = splitted.Last();
                        }
                    }
                    if(string.IsNullOrEmpty(toField11))
                        toField11 = CMSListExtensions.AutoDetectFieldName(cmsList, field => field.DataTypeId == DataFieldTypes.Longitude, 3);
                    if(string.IsNullOrEmpty(toField11))
                        return null;

                    var map = ServiceLocator.Instance.Resolve<IMapService>();
                    // Both row values are converted to double and passed to
                    // IMapService.DistanceToLocation.
                    var calculatedDistance = map.DistanceToLocation(listItem.GetValue(fromField11).XureIntoDouble(), listItem.GetValue(toField11).XureIntoDouble());

                    // NaN yields an empty string; any other distance is truncated to an int, so
                    // 1234.9 becomes 1234.
                    if (double.IsNaN(calculatedDistance))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return (int) calculatedDistance;
                    }

            }
            return null;
        }

        public ReadOnlyCollection<ColumnReference> GetAvailableReferringColumns(CMSList cmslist)
        {
            // Both public overloads forward to generic versions fixed to CMSListContent.
            return this.GetAvailableReferringColumns<CMSListContent>(cmslist);
        }

        public ReadOnlyCollection<ColumnReference> GetAvailableReferencedColumns(CMSList cmsList)
        {
            return this.GetAvailableReferencedColumns<CMSListContent>(cmsList);
        }
        
        public void ResetCache(CMSList cmsList)
        {
            AHelper.Debug("GetAvailableReferringColumns() => cmsList : {0}", cmsList);

            var applicationInfo = this.contentManager.Value.applicationInfo;
            if(applicationInfo == null)
            {
                // Without application info the method reports through ADebug.Fail and writes
                // nothing.
                ADebug.Fail("applicationItem not set.");
                return;
            }

            // Builds a DataTable of the list's available data fields, named by formatting the list
            // id into Strings.thumbnail_preview. It is written as a CSV file with the Net.az and
            // CacheWithExpiration flags, and the using block disposes the table afterwards.
            using(var dt = cmsList.DataFields
                .GetAvailableDataFieldsDataTable(String.Format(Strings.thumbnail_preview, cmsList.Id)))
            {
                MObject.CreateLocalFileByData(dt, dt.TableName + Strings.csv, (Net.az | Net.CacheWithExpiration), applicationInfo);
            }
        }

        public void SetActiveListContent(CMSListContent listContent)
        {
            bool changed = false;
            CMSListContent oldListContent;
            // Reads and swaps the stored item under the lock, comparing by reference. Passing the
            // same instance again raises no event, but an equal yet distinct instance does.
            lock (this.sync)
            {
                oldListContent = this.activeListContent;
                if (!object.ReferenceEquals(oldListContent, listContent))
                {
                    this.activeListContent = listContent;
                    changed = true;
                }
            }

            if (changed)
            {
                // The handler is copied to a local before the null check, so a concurrent
                // unsubscribe cannot null it between check and call. It runs outside the lock, so
                // sync is not held while subscriber code executes.
                var handler = this.CurrentCmsListChanged;
                if (handler != null)
                    handler(this, new CurrentCmsListChangedEventArgs(oldListContent, listContent));
            }
        }
    }

}
