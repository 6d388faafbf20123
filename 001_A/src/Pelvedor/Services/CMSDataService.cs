/*
 * Holds the CMS list data of the current application: finding lists by id, mapping lists and
 * content items to their data fields and tables, loading and saving list content as files,
 * translating loaded rows, and working out foreign-key links between lists. Most lookups get the
 * application from a lazily resolved application service and return null or an empty result when
 * there is none. Access to the shared CmsData map locks on the map object itself. The current
 * content item is kept under a private lock, and its changes are announced through an event raised
 * after that lock is released. Keys built by the two Resolve methods feed EvaluateForeignKey,
 * which follows a key from one content item to its matching rows.
 */
namespace Pelvedor.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using Pelvedor.DataModel;
    using Pelvedor.IoC;
    using Newtonsoft.Json;
    using Environment = Pelvedor.Environment;

    /// <summary>
    /// Registered as a single instance for ICMSDataService, so the current content item and its
    /// lock are shared by every caller that resolves this service.
    /// </summary>
    [IoC.ServiceRegistration(typeof (ICMSDataService), RegistrationType.Singleton)]
    internal class CMSDataService : ICMSDataService
    {
        /// <summary>
        /// Guards only currentCMSListContentItem; the CmsData map is locked separately, on the map
        /// object itself.
        /// </summary>
        private readonly object syncRoot;
        private CMSListContent currentCMSListContentItem;
        /// <summary>
        /// Resolved on first use rather than in the constructor; the true flag makes that first
        /// resolution thread-safe, so concurrent callers get one instance.
        /// </summary>
        private Lazy<IApplicationService> applicationService;

        public CMSListContent CurrentCMSListContentItem
        {
            // Read under the same lock that SetCurrentCMSListContentItem writes under, so a reader
            // sees the latest stored reference.
            get { lock (this.syncRoot) { return this.currentCMSListContentItem; } }
        }

        /// <summary>
        /// Raised by SetCurrentCMSListContentItem only when the stored item is replaced by a
        /// different one.
        /// </summary>
        public event EventHandler<CMSListContentItemChangedEventArgs> CurrentCMSListContentItemChanged;

        public CMSDataService()
        {
            this.applicationService = new Lazy<IApplicationService>(ServiceLocator.Default.Resolve<IApplicationService>, true);
            this.syncRoot = new object();
        }

        /// <summary>
        /// Returns the rows on the other side of a foreign key from currentItem, matched with
        /// object.Equals, so two null values also match. When the key is referred by the foreign
        /// list or currentItem sits in the local list, currentItem is taken as the local side;
        /// otherwise it is taken as the foreign side. Example: for an order whose local CustomerId
        /// is 5, this returns the foreign customers whose referenced column holds 5.
        /// </summary>
        public List<CMSListContent> EvaluateForeignKey(AMForeignKey foreignKey, CMSListContent currentItem)
        {
            Arg.NotNull("foreignKey", foreignKey);
            Arg.NotNull("currentItem", currentItem);

            // IndexOf scans the whole local list, so the cost of this check grows with the list
            // size.
            if (foreignKey.IsRefferedByForeignCMSList || foreignKey.LocalCMSList.IndexOf(currentItem) >= 0)
            {
                return
                    foreignKey.ForeignCMSList.Where(
                        item =>
                        object.Equals(item.GetValue(foreignKey.ForeignColumn.Name),
                                      currentItem.GetValue(foreignKey.LocalColumn.Name))).ToList();
            }

            // Here currentItem's foreign column value is looked up in the local column of the
            // local list.
            return
                foreignKey.LocalCMSList.Where(
                    item =>
                    object.Equals(item.GetValue(foreignKey.LocalColumn.Name),
                                  currentItem.GetValue(foreignKey.ForeignColumn.Name))).ToList();
        }

        /// <summary>
        /// Returns null when there is no current application or it has no CmsData; otherwise
        /// returns whatever Find gives for the id.
        /// </summary>
        public CMSList GetCMSListById(Guid cmsListId)
        {
            Arg.NotNullOrEmpty("cmsListId", cmsListId);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            if (currentApplication == null)
            {
                return null;
            }

            var cmsList = currentApplication.CmsData;
            if (cmsList != null)
            {
                // Locks on the map itself, the same object the other methods here lock on before
                // reading CmsData.
                lock (cmsList)
                {
                    return cmsList.Find(cmsListId);
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a content item to a field of its own list by name: every "__id" is removed from the
        /// item's Name and the result is matched case-insensitively. Example: "Category__id"
        /// becomes "Category", which matches a field named "category". Replace is case-sensitive,
        /// so "__ID" would stay in the name. Returns null when there is no application, the list is
        /// not in it, or no field matches.
        /// </summary>
        public AMDataField GetDataFieldForCmsListContent(CMSListContent contentItem)
        {
            Arg.NotNull("contentItem", contentItem);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            if (currentApplication == null)
            {
                return null;
            }

            if (currentApplication.CmsData.ContainsKey(contentItem.CMSListId))
            {
                CMSList cmsList;
                lock (currentApplication.CmsData)
                {
                    cmsList = currentApplication.CmsData[contentItem.CMSListId];
                }

                var columnName = contentItem.Name.Replace("__id", string.Empty);
                return cmsList.DataFields.FirstOrDefault(datafield => datafield.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase));
            }

            Log.Debug("The CMS List with ID '{0}' does not belong to the current application", contentItem.CMSListId);
            return null;
        }

        /// <summary>
        /// Selects the application's fields whose DataTableId equals the list's. The result is null
        /// when there is no application or the list has no table id, and an empty list when nothing
        /// matches.
        /// </summary>
        public List<AMDataField> GetDataFieldsForCMSList<T>(CMSList<T> instance) where T : AMObject
        {
            Arg.NotNull("instance", instance);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            if (currentApplication == null)
            {
                return null;
            }

            if (!instance.DataTableId.HasValue)
            {
                return null;
            }

            return currentApplication.DataFields.Where(dataField => dataField.DataTableId == instance.DataTableId.Value).ToList();
        }

        /// <summary>
        /// Returns the first application table with the list's DataTableId, or null when there is
        /// none or no id is set.
        /// </summary>
        public AMDataTable GetDataTableForCMSList<T>(CMSList<T> instance) where T : AMObject
        {
            Arg.NotNull("instance", instance);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            if (currentApplication == null)
            {
                return null;
            }

            if (!instance.DataTableId.HasValue)
            {
                return null;
            }

            return currentApplication.DataTables.FirstOrDefault(dataTable => dataTable.Id == instance.DataTableId.Value);
        }

        /// <summary>
        /// Fills a CMS list from its content file. The argument is typed object, and anything that
        /// is not a CMSList makes the method return false, as does having no DreamApp. An encrypted
        /// read is tried first, and any exception there falls back to reading the file as a plain
        /// stream. The method returns true only when a table was read and its rows were added.
        /// </summary>
        public bool LoadCMSListFromFile(object cmsList)
        {
            CMSList cmsListInstance = cmsList as CMSList;

            var currentApplication = AppData.MitaDex.DreamApp;

            if (currentApplication == null)
            {
                return false;
            }

            if (cmsListInstance == null)
            {
                return false;
            }

            {
                // The N format writes the id as 32 hex digits without hyphens. SaveCMSListToFile
                // builds the same name before adding ".dat", so a saved list loads back by its id.
                var cmsListFileName = string.Format("CmsContent_{0:N}.dat", cmsListInstance.Id);

                DataTable table = null;
                try
                {
                    // Only a thrown exception leads to the plain fallback; a null result here
                    // skips it and the method ends with false.
                    table = AppData.MitaDex.ReadEncryptedDataTable(cmsListFileName, Session.Current.CurrentCrypto, currentApplication);
                }
                catch (Exception)
                {
                    Log.Warning("Load {0} as plain.", cmsListFileName);
                    try
                    {
                        // table is assigned only inside the callback, after the whole stream has
                        // been converted.
                        FileManager.LoadBlob(currentApplication, cmsListFileName, path =>
                            {
                                var loadedTable = new DataTable();
                                MitaDex.DataStreamConverter.StreamToDataTable(File.OpenRead(path), loadedTable);
                                table = loadedTable;
                            });
                    }
                    catch
                    {
                        // A failure of the plain read leaves table null, so the method returns
                        // false.
                        table = null;
                    }
                }

                if (table != null)
                {
                    try
                    {
                        using (var backup = new PerformanceTimer(string.Format("Translate cmscontent: {0}", table.TableName), false))
                        {
                            // A translation failure is only logged at debug level; the
                            // untranslated table is still added below.
                            L.S.TranslateCmsContent(table);
                        }
                    }
                    catch(Exception ex)
                    {
                        Log.Debug(ex);
                    }

                    {
                        // Rows are appended to whatever the list already holds, with the
                        // "ExtraFields" name passed to the row conversion.
                        cmsListInstance.AddRange(MitaDex.DBHelper.ConvertTo<CMSListContent>(table, "ExtraFields"));
                        cmsListInstance = cmsListInstance.OrderList();
                        return true;
                    }
                }
                
                var exists = FileManager.BlobExists(currentApplication, cmsListFileName);
            }
            
            return false;
        }

        /// <summary>
        /// Translates cell values in place and returns the same table. The language is picked in
        /// this order: the user's exact language, then the part before '-', then the app default,
        /// and otherwise nothing is translated. Example: user "nl-BE", translation columns "nl" and
        /// "en", default "en": "nl-BE" is absent and "nl" is present, so "nl" is used. Any
        /// exception is logged and the table is returned as it stands at that point.
        /// </summary>
        private DataTable ApplyTranslations(DataTable table)
        {
            var currentApplication = AppData.Services.IApplicationService.CurrentApplication;
            // Without a default language there is no fallback language, so the table stays
            // untouched.
            if (currentApplication == null || string.IsNullOrEmpty(currentApplication.DefaultLanguage))
            {
                return table;
            }

            // Rows are matched to translations by their Id, so a table without an Id column cannot
            // be translated.
            if (table == null || !table.Columns.Contains("Id"))
            {
                return table;
            }

            var language = currentApplication.DefaultLanguage;
            // The user language is the saved "pelvedor.language.v3" setting. When that is null or
            // empty, the system language is used instead.
            var userLanguage = SystemInfo.LoadSetting("pelvedor.language.v3", string.Empty).OrWhenNullOrEmpty(SystemInfo.Language);

            try
            {
                // When the translation blob is absent, the table is returned unchanged.
                if (FileManager.BlobExists(currentApplication, MitaDexManager.TRANSLATION_DATA))
                {
                    var allTranslations = AppData.MitaDex.ReadEncryptedDataTable(MitaDexManager.TRANSLATION_DATA, Session.Current.CurrentCrypto, currentApplication);
                    if (allTranslations == null)
                    {
                        return table;
                    }

                    if (allTranslations.Columns.Contains(userLanguage))
                    {
                        language = userLanguage;
                    }
                    else if (userLanguage.Contains('-') && allTranslations.Columns.Contains(userLanguage.Split('-').First()))
                    {
                        language = userLanguage.Split('-').First();
                    }
                    else if (allTranslations.Columns.Contains(language))
                    {
                        // Leave language as default language for this app.
                    }
                    else
                    {
                        Log.Debug("Both the user language and the app's default language are not available.");
                        return table;
                    }

                    var translations = allTranslations.Rows.Cast<DataRow>().ToList();
                    var rows = table.Rows.Cast<DataRow>().ToList();

                    // Maps each upper-cased row Id to the table's column names. A duplicate Id
                    // makes ToDictionary throw, and the catch below then returns the table
                    // untranslated.
                    var rowIds = rows.Select(row => new { Id = MitaDex.Global.DBString(row["Id"]).ToUpper(), Columns = row.Table.Columns.Cast<DataColumn>().Select(column => column.ColumnName) })
                        .ToDictionary(row => row.Id, row => row.Columns.ToList());
                    // Each translation row names its target row by Id and its target column by
                    // Key. A translation is kept only when that row exists and the Key names a
                    // column, compared case-insensitively. The value is then grouped by row id,
                    // and Ids are upper-cased on both sides so "abc" matches "ABC".
                    var rowTranslations = translations
                        .Select(row => new { row, rowId = MitaDex.Global.DBString(row["Id"]).ToUpper() })
                        .Select(a => new { a.row, a.rowId, columnName = MitaDex.Global.DBString(a.row["Key"]) })
                        .Where(a => rowIds.ContainsKey(a.rowId) && rowIds[a.rowId].Contains(a.columnName, StringComparer.OrdinalIgnoreCase))
                        .Select(a => new { RowId = a.rowId, ColumnName = a.columnName, TranslatedValue = MitaDex.Global.DBString(a.row[language]) })
                        .GroupBy(translation => translation.RowId)
                        .ToDictionary(group => group.Key, group => group.ToList());

                    int translatedRows = 0, translatedValues = 0;

                    foreach (var row in rows)
                    {
                        var rowId = MitaDex.Global.DBString(row["id"]).ToUpper();

                        if (rowTranslations.ContainsKey(rowId))
                        {
                            var translatedRow = rowTranslations[rowId];
                            translatedRows++;

                            // AcceptChanges commits the new values as the row's original data, so
                            // the translated cells do not show up as pending modifications.
                            row.BeginEdit();
                            foreach (var v in translatedRow)
                            {
                                row[v.ColumnName] = v.TranslatedValue;
                                translatedValues++;
                            }
                            row.AcceptChanges();
                            row.EndEdit();
                        }
                    }

                    // The counts cover only rows that had at least one translation.
                    Log.Info("Translated {0:D} rows ({1:D} values) into {2}", translatedRows, translatedValues, language);
                }
            }
            catch (Exception ex)
            {
                Log.Debug(ex);
            }

            return table;
        }

        /// <summary>
        /// Computes a virtual field for a content item. The name is trimmed and its first three
        /// characters are dropped, e.g. "vf_distance" becomes "distance". Only "distance" is
        /// handled, compared case-insensitively, and every other name gives null. A trimmed name
        /// shorter than three characters makes Remove throw ArgumentOutOfRangeException. The list
        /// is looked up in DreamApp's CmsData, not through the application service.
        /// </summary>
        public object GetValueForVitualField(string virtualFieldName, CMSListContent contentItem)
        {
            Arg.NotNullOrEmpty("virtualFieldName", virtualFieldName);
            Arg.NotNull("contentItem", contentItem);

            CMSList cmsList;
            lock (AppData.MitaDex.DreamApp.CmsData)
            {
                cmsList = AppData.MitaDex.DreamApp.CmsData.Find(contentItem.CMSListId);
            }

            if (cmsList == null)
            {
                return null;
            }

            var fieldName = virtualFieldName.Trim().Remove(0, 3);
            if (string.IsNullOrEmpty(fieldName))
            {
                return null;
            }

            if (fieldName.ToLower() == "distance")
            {
                // Uses the current item when its widget id is this one; otherwise it uses the
                // nearest parent of that widget type.
                var parentItem = string.Equals(AppData.CurrentItem.WidgetId, "8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase)
                                     ? AppData.CurrentItem
                                     : AppData.CurrentItem.FindParentOfWidgetType("8F2C102E-FBD6-E111-BE16-00155D130A1E", true);
                       
                // A configured dotted path keeps only its last segment, e.g. "Location.Lat"
                // becomes "Lat".
                var latitudeFieldName = parentItem != null ? parentItem["LatitudeField"] : string.Empty;

                if (latitudeFieldName != null && latitudeFieldName.Contains("."))
                {
                    latitudeFieldName = latitudeFieldName.Split('.').Last();
                }

                if (string.IsNullOrEmpty(latitudeFieldName))
                {
                    // Without a configured name, the list is searched for a field of the Latitude
                    // data type.
                    latitudeFieldName = cmsList.GetPathForFieldWithExpression(
                        dataField => dataField.DataTypeId == Environment.DataTypes.Latitude,
                        3);
                }

                // Without a latitude field no distance can be computed, so the result is null.
                if (string.IsNullOrEmpty(latitudeFieldName))
                {
                    return null;
                }

                var longitudeFieldName = parentItem != null ? parentItem["LongitudeField"] : string.Empty;

                if (longitudeFieldName != null && longitudeFieldName.Contains("."))
                {
                    longitudeFieldName = longitudeFieldName.Split('.').Last();
                }

                if (string.IsNullOrEmpty(longitudeFieldName))
                {
                    // The longitude name is found the same way: configured name first, then a
                    // field of the Longitude data type.
                    longitudeFieldName = cmsList.GetPathForFieldWithExpression(
                    dataField => dataField.DataTypeId == Environment.DataTypes.Longitude,
                    3);
                }

                if (string.IsNullOrEmpty(longitudeFieldName))
                {
                    return null;
                }

                var userLocationService = ServiceLocator.Default.Resolve<IUserLocationService>();

                // Both coordinates are read from the content item by the resolved field names and
                // converted with DBDouble.
                var distance = userLocationService.DistanceToLocation(
                        MitaDex.Global.DBDouble(contentItem.GetValue(latitudeFieldName)),
                        MitaDex.Global.DBDouble(contentItem.GetValue(longitudeFieldName)));

                // A NaN distance gives an empty string; any other distance is truncated toward
                // zero by the cast, e.g. 1234.9 becomes 1234.
                if (double.IsNaN(distance))
                {
                    return string.Empty;
                }

                return (int)distance;
            }

            return null;
        }

        /// <summary>
        /// Non-generic entry point that fixes the content type to CMSListContent.
        /// </summary>
        public ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists(CMSList instance)
        {
            return this.ResolveExternalRelatedCmsLists<CMSListContent>(instance);
        }

        /// <summary>
        /// Finds lists whose fields point at this list. It takes the application's foreign fields
        /// that reference this list's table and joins them to the lists holding those fields'
        /// tables. The local column is this list's field with the referenced field id. Example:
        /// field CustomerId on table Orders references Customers.Id, so for Customers it yields a
        /// key from Id to the Orders list. Unlike ResolveRelatedCmsLists, it returns an empty
        /// collection rather than null when the list is not in the application.
        /// </summary>
        public ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists<TContentItem>(CMSList<TContentItem> instance) where TContentItem : AMObject
        {
            Arg.NotNull("instance", instance);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            var predicate = currentApplication != null;
            if (predicate)
            {
                // Only the membership test runs under the map lock.
                lock (currentApplication.CmsData)
                {
                    predicate = currentApplication.CmsData.ContainsKey(instance.Id);
                }
            }
            if (!predicate)
            {
                Log.Debug("The specified CMS list does not belong to the current application.");
                return new ReadOnlyCollection<AMForeignKey>(new List<AMForeignKey>());
            }

            // The application's field list is copied before filtering, and the filter reads only
            // the copy.
            var currentAppLocalColumns =
                new List<AMDataField>(currentApplication.DataFields).Where(
                    datafield =>
                        datafield.IsForeign &&
                        (datafield.ForeignDataTableId == instance.DataTableId)).ToList();

            List<CMSList> cmsLists;
            lock (currentApplication.CmsData)
            {
                cmsLists = currentApplication.CmsData.Values.ToList();
            }

            // An empty ApplicationItemId applies no restriction; otherwise only lists with the
            // same ApplicationItemId are searched.
            if (instance.ApplicationItemId != Guid.Empty)
            {
                cmsLists = cmsLists.Where(cmsList => cmsList.ApplicationItemId == instance.ApplicationItemId).ToList();
            }

            // Pairs whose referenced field id has no match among this list's fields are dropped
            // before keys are built.
            var foreignKeys =
                currentAppLocalColumns.Join(cmsLists,
                              externalDataField => externalDataField.DataTableId,
                              externalCmsList => externalCmsList.DataTableId,
                              (externalDataField, externalCmsList) => new {externalDataField, externalCmsList}).Select(
                                  a => new {localColumn = instance.DataFields.FirstOrDefault(datafield => datafield.Id == a.externalDataField.ForeignDataFieldId), a.externalCmsList, a.externalDataField}).Where(a => a.localColumn != null).Select(
                                      a =>
                                      new AMForeignKey(instance as CMSList, a.localColumn, a.externalCmsList,
                                                       a.externalDataField, true)).ToList();

            if (foreignKeys.Count > 0)
            {
                return new ReadOnlyCollection<AMForeignKey>(foreignKeys.ToList());
            }

            return new ReadOnlyCollection<AMForeignKey>(new List<AMForeignKey>());
        }

        public ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists(CMSList instance)
        {
            return this.ResolveRelatedCmsLists<CMSListContent>(instance);
        }

        /// <summary>
        /// Builds keys from this list's own foreign fields to the lists holding the tables those
        /// fields reference. Returns null, not an empty collection, when there is no application or
        /// the list is not in it. Foreign fields still left without a key are then looked up
        /// through a webservice whose data tables include the referenced table.
        /// </summary>
        public ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists<TContentItem>(CMSList<TContentItem> instance) where TContentItem : AMObject
        {
            Arg.NotNull("instance", instance);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            var predicate = currentApplication != null;
            if (predicate)
            {
                lock (currentApplication.CmsData)
                {
                    predicate = currentApplication.CmsData.ContainsKey(instance.Id);
                }
            }
            if (!predicate)
            {
                Log.Debug("The specified CMS list does not belong to the current application.");
                return null;
            }

            // Only fields marked IsForeign can become keys.
            var localColumns = instance.DataFields.Where(ddField => ddField.IsForeign).ToList();
            var cmsLists = new List<CMSList>(currentApplication.CmsData.Values);
            if (instance.ApplicationItemId != Guid.Empty)
            {
                cmsLists = cmsLists.Where(cmsList => cmsList.ApplicationItemId == instance.ApplicationItemId).ToList();
            }

            // Joins on the list's DataTableId against the field's ForeignDataTableId, then
            // requires the referenced field to exist in that list.
            var foreignKeys =
                cmsLists.Join(localColumns, cmsList => cmsList.DataTableId, localColumn =>
                                                             localColumn.ForeignDataTableId,
                              (cmsList, localColumn) => new {cmsList, localColumn})
                    .Select(
                        a =>
                            new
                            {
                                cmsList = a.cmsList,
                                localColumn = a.localColumn,
                                foreignColumn =
                                a.cmsList.DataFields.FirstOrDefault(ddfield => ddfield.Id == a.localColumn.ForeignDataFieldId)
                            }).Where(a => a.foreignColumn != null)
                    .Select(
                        a =>
                        new AMForeignKey(instance as CMSList, a.localColumn, a.cmsList, a.foreignColumn, false)).ToList();

            // Fewer keys than foreign fields means at least one field was left without a key.
            if (foreignKeys.Count < localColumns.Count)
            {
                // A field counts as missing when no key has it as LocalColumn, compared by
                // reference.
                var missingKeys = localColumns.Where(foreignColumn => foreignKeys.FirstOrDefault(fk => fk.LocalColumn == foreignColumn) == null)
                                        .ToList();
                var resolvedFields = new List<AMDataField>();

                foreach (var missingKey in missingKeys)
                {
                    if (resolvedFields.Contains(missingKey))
                    {
                        // prevent resolving the same missing key twice
                        continue;
                    }

                    // Takes the first webservice that declares a data table with the referenced
                    // table id.
                    var matchingWebservice = currentApplication.Webservices.FirstOrDefault(webservice => webservice.DataTables.Exists(dataTable => dataTable.Id == missingKey.ForeignDataTableId));
                    if (matchingWebservice == null || matchingWebservice.IsLive)
                    {
                        // we don't want to execute live webservices (may take too much time or do stuff we don't want)
                        continue;
                    }

                    var webserviceCmsLists = currentApplication.GetCmsLists(matchingWebservice.Id);
                    // The webservice is executed when the application holds none of its lists, or
                    // fewer lists than it has data tables; its results then replace the stored
                    // lists for this lookup.
                    if (webserviceCmsLists == null || webserviceCmsLists.Count == 0 || webserviceCmsLists.Count < matchingWebservice.DataTables.Count)
                    {
                        // the webservice has not yet been executed
                        webserviceCmsLists = new List<CMSList>(matchingWebservice.Execute());
                    }

                    // The referenced field is looked up by the current missing field's id, and
                    // every key built here uses that field as its local column.
                    var keys = webserviceCmsLists.Join(missingKeys, cmsList => cmsList.DataTableId, localColumn =>
                                                             localColumn.ForeignDataTableId,
                              (cmsList, localColumn) => new { cmsList, localColumn })
                    .Select(
                        a =>
                            new
                            {
                                cmsList = a.cmsList,
                                foreignColumn =
                                a.cmsList.DataFields.FirstOrDefault(ddfield => ddfield.Id == missingKey.ForeignDataFieldId)
                            }).Where(a => a.foreignColumn != null)
                    .Select(
                        a =>
                        new AMForeignKey(instance as CMSList, missingKey, a.cmsList, a.foreignColumn, false)).ToList();

                    if (keys.Count > 0)
                    {
                        foreignKeys.AddRange(keys);
                        // Fields that got a key are recorded so that later entries for the same
                        // field are skipped.
                        resolvedFields.AddRange(keys.Select(foreignKey => foreignKey.LocalColumn));
                    }
                }
            }

            return new ReadOnlyCollection<AMForeignKey>(foreignKeys.ToList());
        }

        /// <summary>
        /// Writes the list as an encrypted file named from the table name plus ".dat", using the
        /// session's crypto; LoadCMSListFromFile reads the same name. Without a current application
        /// it only logs a warning and writes nothing. The converted table is disposed once saved.
        /// </summary>
        public void SaveCMSListToFile(CMSList cmsList)
        {
            Arg.NotNull("cmsList", cmsList);

            var currentApplication = this.applicationService.Value.CurrentApplication;
            if (currentApplication == null)
            {
                Log.Warning("Saving the CMS List has been aborted, the current application is NULL");
                return;
            }

            using (var table = MitaDex.DBHelper.ConvertToDataTable(cmsList, string.Format("CmsContent_{0:N}", cmsList.Id)))
            {
                AppData.MitaDex.SaveEncryptedDataTable(table, table.TableName + ".dat", Session.Current.CurrentCrypto, currentApplication);
            }
        }

        /// <summary>
        /// The swap happens under syncRoot, but the event is raised after the lock is released.
        /// That way handlers that read CurrentCMSListContentItem, which takes the same lock, run
        /// without it held. Passing the same item again changes nothing and raises no event. The
        /// handler is copied to a local before the null test, so a subscriber removed in between
        /// cannot cause a null call.
        /// </summary>
        public void SetCurrentCMSListContentItem(CMSListContent newCMSListContentItem)
        {
            bool isItemChanged = false; // Item changed flag.
            CMSListContent oldContentItem = null; // Old content item.

            // Start of synchronization block.
            lock (this.syncRoot)
            {
                // Get the currently active content item.
                oldContentItem = this.currentCMSListContentItem;

                // Test if the new item is not the current item.
                if (oldContentItem != newCMSListContentItem)
                {
                    // Set the current item.
                    this.currentCMSListContentItem = newCMSListContentItem;

                    // Set the item changed flag.
                    isItemChanged = true;
                }
            } // End of synchronization block.

            // Test if the content item is changed.
            if (isItemChanged)
            {
                // Get reference to CurrentCMSListContentItemChanged event handler.
                var handler = this.CurrentCMSListContentItemChanged;

                // Test if some classes are handling the event.
                if (handler != null)
                {
                    // Raise the CurrentCMSListContentItemChanged event.
                    handler(this, new CMSListContentItemChangedEventArgs(oldContentItem, newCMSListContentItem));
                }
            }
        }
    }
}
