/*
 * Singleton service that answers CMS lookups against the application held by a lazily resolved
 * application service, finding lists, data fields, data tables and related items. It loads a
 * list's table into its content manager, falling back to an offline download, and writes edited
 * lists back under a separate table name. It also computes a distance-based calculated value for
 * an item and tracks the active content item. The CmsData dictionary is locked on itself around
 * reads. The active item is guarded by a private lock object and announced through a change event.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.IO;
    using System.Linq;

    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.IoC;

    [Component(typeof(ICMSService), Pelvedor.IoC.RegistrationType.Singleton)]
    sealed partial class CMSService : ICMSService {
        /// <summary>
        /// Resolution through the service locator is deferred until the first use of Value, and the
        /// true flag makes that first resolution thread-safe.
        /// </summary>
        readonly Lazy<IApplicationService> applicationService;
        /// <summary>
        /// Lock object that guards every read and write of contentManager.
        /// </summary>
        readonly object gate;

        public CMSService() {
            this.applicationService = new Lazy<IApplicationService>(ServiceLocator.Current.Resolve<IApplicationService>, true);
            this.gate = new object();
        }

        /// <summary>
        /// Read under the same lock that UpdateActiveContentManager takes, so a caller never sees
        /// the field mid-change.
        /// </summary>
        public CMSListContent ActiveContentManager {
            get {
                lock (this.gate)
                    return this.contentManager;
            }
        }

        public event EventHandler<ActiveContentManagerChangedEventArgs> ActiveContentManagerChanged;


        /// <summary>
        /// Current active item; it is only replaced in UpdateActiveContentManager.
        /// </summary>
        CMSListContent contentManager;

        /// <summary>
        /// The side of the relation the owner sits on decides which list is searched and which
        /// columns are compared. Items match when the two column values are equal by object.Equals,
        /// so two null values also count as a match.
        /// </summary>
        public List<CMSListContent> FindForeignContentManagers(CMSRelation rel, CMSListContent owner) {
            Param.RequireObject(nameof(rel), rel);
            Param.RequireObject(nameof(owner), owner);

            CMSListContentManager list;
            bool isLocal;
            // When the owner is in the foreign list, or the relation is referred by a foreign
            // list, the local list is searched.
            if (rel.IsRefferedByForeignCMSList || rel.ForeignList.IndexOf(owner) >= 0) {
                list = rel.LocalList;
                isLocal = true;
            } else {
                list = rel.ForeignList;
                isLocal = false;
            }

            // Example: searching the local list with an owner whose LocalColumn value is 7 returns
            // every local item whose ForeignColumn value is 7.
            var query =
                from cms in list
                where
                    isLocal
                    ? object.Equals(cms.GetValue(rel.ForeignColumn.Name), owner.GetValue(rel.LocalColumn.Name))
                    : object.Equals(cms.GetValue(rel.LocalColumn.Name), owner.GetValue(rel.ForeignColumn.Name))

                select
                    cms;

            return query.ToList();
        }

        public CMSListContentManager FindCMSListById(Guid id) {
            Param.RequireObject(nameof(id), id);

            // Returns null rather than throwing when no application or no CMS data is loaded yet.
            var app = this.applicationService.Value._app;
            if (app?.CmsData == null)
                return null;

            // Lock on the dictionary itself, the same object the other lookups lock before reading
            // it.
            lock (app.CmsData) {
                return
                    app.CmsData.GetOrDefault(id);
            }
        }

        public DataField FindDataFieldByName(CMSListContent cmsList) {
            Param.RequireObject(nameof(cmsList), cmsList);

            var app = this.applicationService.Value._app;
            if (app == null)
                return null;

            if (!app.CmsData.ContainsKey(cmsList.CMSListId)) {
                TraceEvent.Error("For the Form {0} no CMS was found", cmsList.CMSListId);
                return null;
            }

            CMSListContentManager list;
            lock (app.CmsData) {
                list = app.CmsData[cmsList.CMSListId];

            }
            // Every "Form-" is removed and the match ignores case, so an item named "Form-Address"
            // resolves to a field named "address".
            var fieldName = cmsList.Name.Replace("Form-", string.Empty);
            return list.DataFields.FirstOrDefault(f => f.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
        }

        public List<DataField> FindDataFields<T>(DataTableReferenceModel<T> dataTableReference) where T : AMObject {
            Param.RequireObject(nameof(dataTableReference), dataTableReference);

            var app = this.applicationService.Value._app;
            if (app == null)
                return null;

            if (!dataTableReference.DataTableId.HasValue)
                return null;

            // Null means no application or no table id, while an empty list means the id matched
            // no field.
            return
                app.DataFields
                .Where(df => df.DataTableId == dataTableReference.DataTableId.Value)
                .ToList();
        }

        public DataTableInfo FindDataTable<T>(DataTableReferenceModel<T> dataTableReference) where T : AMObject {
            Param.RequireObject(nameof(dataTableReference), dataTableReference);

            var app = this.applicationService.Value._app;
            if (app == null)
                return null;

            if (!dataTableReference.DataTableId.HasValue)
                return null;

            return
                app.DataTables.FirstOrDefault(dt => dt.Id == dataTableReference.DataTableId.Value);
        }

        /// <summary>
        /// The argument is typed object, so anything that is not a CMSListContentManager is
        /// rejected with false. Otherwise the table is loaded, cached and converted into items that
        /// are added to that manager.
        /// </summary>
        public bool LoadCMSList(object listContent) {
            var app = AppRuntime.MitaDex.Application;
            if (app == null)
                return false;

            var listContentManager = listContent as CMSListContentManager;
            if (listContentManager == null)
                return false;

            // Both bracketed parts repeat the list id, e.g. id 42 gives
            // "[CMSListContent-42].[CMS-42]"; PersistUpdatedCmsList builds the same name.
            var tableName = string.Format("[CMSListContent-{0}].[CMS-{0}]", listContentManager.Id);

            DataTable table = null;

            try {
                table = AppRuntime.MitaDex.LoadTable(tableName, ServiceAccounts.Current.Admin, app);
            }
            catch {
                TraceEvent.Warning("Can't load table '{0}'.", tableName);

                // Fallback when the normal load throws: the download callback deserializes the
                // file at the given path into a new DataTable and assigns it to table.
                try {
                    OfflineTables.Download(
                        app,
                        tableName,
                        (path) => {
                            var memoryTable = new DataTable();
                            BinarySerializer.LoadInto(File.OpenRead(path), memoryTable);

                            table = memoryTable;
                        }
                    );
                }
                catch {
                    table = null;
                }
            }

            // Both loading routes failed, so nothing is added and the method returns false.
            if (table == null) {
                return OfflineTables.Exists(app, tableName) && false;
            }

            // A caching failure is only logged; the loaded rows are still converted and added
            // below.
            try {
                using (new TraceScope(string.Format("Caching table '{0}'", table.TableName), false)) {
                    TableCache.Current.Store(table);
                }
            }
            catch (Exception ex) {
                TraceEvent.Error(ex);
            }

            listContentManager.AddRange(CmsTableConverter.ToContent<CMSListContent>(table, "Form"));

            listContentManager = listContentManager.CreateListContent();
            return true;
        }

        public object GetCalculatedValue(string expression, CMSListContent listContent) {
            Param.RequireObject(nameof(expression), expression);
            Param.RequireObject(nameof(listContent), listContent);

            CMSListContentManager list;
            // CmsData is read here through AppRuntime, not through the application service the
            // other lookups use.
            lock (AppRuntime.MitaDex.Application.CmsData) {
                list = AppRuntime.MitaDex.Application.CmsData.GetOrDefault(listContent.CMSListId);
            }

            if (list == null) {
                TraceEvent.Error("No CMS list was found for the content.");
                return null;
            }

            // Drops the first three characters after trimming, e.g. "abcName" leaves "Name". Only
            // one function name is handled below.
            var functionName = expression.Trim().Remove(0, 3);
            if (string.IsNullOrEmpty(functionName)) {
                TraceEvent.Error("The expression names no function.");
                return null;
            }

            if (functionName.ToLower() == "placeholder-function") {
                // Settings come from the current widget when its id matches, otherwise from the
                // matching ancestor found by WidgetTree; either may be null.
                var settings =
                    string.Equals(AppRuntime.CurrentWidget.WidgetId, "placeholder-widget-id", StringComparison.OrdinalIgnoreCase)
                    ? AppRuntime.CurrentWidget
                    : WidgetTree.FindAncestor(AppRuntime.CurrentWidget, "placeholder-widget-id", true);

                var latitudeField = settings != null ? settings["placeholder-latitude-key"] : string.Empty;
                // A configured key containing the separator marker is reduced to its last
                // dot-separated segment.
                if (latitudeField != null && latitudeField.Contains("placeholder-separator"))
                    latitudeField = latitudeField.Split('.').Last();

                // With no configured key, the field name is taken from the list's field whose data
                // type is Latitude.
                if (string.IsNullOrEmpty(latitudeField))
                    latitudeField = list.FindFieldName(df => df.DataTypeId == DataTypeIds.Latitude, 3);

                if (string.IsNullOrEmpty(latitudeField))
                    return null;

                var longitudeField = settings != null ? settings["placeholder-longitude-key"] : string.Empty;
                if (longitudeField != null && longitudeField.Contains("placeholder-separator"))
                    longitudeField = longitudeField.Split('.').Last();

                if (string.IsNullOrEmpty(longitudeField))
                    longitudeField = list.FindFieldName(df => df.DataTypeId == DataTypeIds.Longitude, 3);

                if (string.IsNullOrEmpty(longitudeField))
                    return null;

                var locationService = ServiceLocator.Current.Resolve<ILocationService>();
                var distance = locationService.DistanceToLocation(
                    listContent.GetValue(latitudeField).AsDouble(),
                    listContent.GetValue(longitudeField).AsDouble());

                // NaN becomes an empty string; any other distance is truncated to int, so 12.9
                // yields 12.
                if (double.IsNaN(distance))
                    return string.Empty;

                return (int)distance;
            }

            // Any unrecognised function name yields null.
            return null;
        }

        /// <summary>
        /// Non-generic shortcuts that call the generic overloads with CMSListContent.
        /// </summary>
        public ReadOnlyCollection<CMSRelation> GetLocalRelations(CMSListContentManager list) {
            return this.GetLocalRelations<CMSListContent>(list);
        }

        public ReadOnlyCollection<CMSRelation> GetForeignRelations(CMSListContentManager list) {
            return this.GetForeignRelations<CMSListContent>(list);
        }

        public void PersistUpdatedCmsList(CMSListContentManager list) {
            Param.RequireObject(nameof(list), list);

            var app = this.applicationService.Value._app;
            if (app == null) {
                TraceEvent.Warning("Can't update table because no table data could be loaded.");
                return;
            }

            // The list is converted back to a table named as in LoadCMSList, saved under that name
            // plus "_upd", and the table is disposed after the save.
            using (var table = CmsTableConverter.ToDataTable(list, string.Format("[CMSListContent-{0}].[CMS-{0}]", list.Id))) {
                AppRuntime.MitaDex.SaveTable(
                    table
                    , table.TableName + "_upd"
                    , ServiceAccounts.Current.Admin
                    , app
                );
            }
        }

        /// <summary>
        /// The swap and the old value are taken under the lock, but the event is raised after the
        /// lock is released, so handlers can read ActiveContentManager. Passing the current value
        /// again raises nothing.
        /// </summary>
        public void UpdateActiveContentManager(CMSListContent listContent) {
            bool changed = false;

            CMSListContent oldValue = null;

            lock (this.gate) {
                oldValue = this.contentManager;
                if (oldValue != listContent) {
                    this.contentManager = listContent;
                    changed = true;
                }
            }

            if (changed) {
                // Copying the handler first keeps the null check and the call on the same delegate
                // instance.
                var hndlr = this.ActiveContentManagerChanged;
                if (hndlr != null)
                    hndlr(this, new ActiveContentManagerChangedEventArgs(oldValue, listContent));
            }
        }
    }
}
