/*
 * Resolves relationships and metadata for CMS lists and their content items, loads list contents
 * from storage and saves them back, and tracks which content item is current. Most lookups go
 * through a lazily resolved application info provider and read its CmsData, DataFields and
 * DataTables, locking on CmsData while reading it. The link methods build DataFieldLink objects
 * that describe how a column in one list refers to a column in another, and
 * GetLinkedCMSListContents then uses such a link to find the matching items. TryLoadFromStorage,
 * GetComputedValue and ApplyTranslations use AppServices instead of the injected provider. Changes
 * to the current item are published through CurrentContentChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;

namespace A {

	/// <summary>
	/// Registered as a singleton, so one instance and its current-content state are shared by every
	/// caller; _lock guards that state.
	/// </summary>
	[IoCRegistration(typeof(ICMSListContentsHelper), RegistrationType.Singleton)]
	sealed class CMSListContentsHelper : ICMSListContentsHelper
	{
		private readonly object _lock;
		private CMSListContent _currentContent;
		private Lazy<IApplicationInfoProvider> _applicationInfoProvider;

		public CMSListContentsHelper()
		{
			// The provider is resolved on first use of Value rather than at construction, and the
			// true flag makes that first resolution thread-safe.
			_applicationInfoProvider = new Lazy<IApplicationInfoProvider>(IoCContainer.Current.Resolve<IApplicationInfoProvider>, true);
			_lock = new object();
		}

		public CMSListContent CurrentContent {
			get {
				lock (_lock) {
					return _currentContent;
				}
			}
		}

		public event EventHandler<CMSListContentChangedEventArgs> CurrentContentChanged;

		/// <summary>
		/// When the link is marked as referred by the foreign list, or the content item is found in
		/// the foreign list, this returns LocalCMSList items whose ForeignColumn value equals the
		/// content's LocalColumn value. Otherwise it returns ForeignCMSList items whose LocalColumn
		/// value equals the content's ForeignColumn value. Values are compared with object.Equals,
		/// so null matches null.
		/// </summary>
		public List<CMSListContent> GetLinkedCMSListContents(DataFieldLink link, CMSListContent content)
		{
			Guard.NotNull(StringTable.Get(218364), link);
			Guard.NotNull(StringTable.Get(218385), content);

			if (link.IsRefferedByForeignCMSList || link.ForeignCMSList.IndexOf (content) >= 0)
				return link.LocalCMSList.Where(i => object.Equals(i.GetValue(link.ForeignColumn.Name), content.GetValue(link.LocalColumn.Name))).ToList();

			return link.ForeignCMSList.Where(i => object.Equals(i.GetValue(link.LocalColumn.Name), content.GetValue(link.ForeignColumn.Name))).ToList();
		}

		public CMSList GetCmsList(Guid id)
		{
			// id is a Guid value type, so this check can never fail.
			Guard.NotNull(StringTable.Get(218408), id);
			CmsDataStore cmsData = _applicationInfoProvider.Value.ApplicationInfo.CmsData;
			if (cmsData == null)
				return null;
			lock (cmsData) {
				return cmsData.Find(id);
			}
		}

		public DataField GetDataField(CMSListContent content)
		{
			Guard.NotNull(StringTable.Get(218427), content);
			ApplicationInfo appInfo = _applicationInfoProvider.Value.ApplicationInfo;
			if (appInfo == null)
				return null;
			// The key check happens outside the lock and only the indexer read is locked.
			if (appInfo.CmsData.ContainsKey(content.CMSListId)) {
				CMSList list;
				lock (appInfo.CmsData) {
					list = appInfo.CmsData[content.CMSListId];
				}
				// Every occurrence of the string-table fragment is removed from the content name,
				// and the rest is matched to a field name ignoring case. Null is returned if no
				// field matches.
				string fieldName = content.Name.Replace(StringTable.Get(158257), string.Empty);
				return list.Fields.FirstOrDefault(f => f.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
			}
			Log.Error(StringTable.Get(218450), content.CMSListId);
			return null;
		}

		public List<DataField> GetDataFields<TContentItem>(CMSListBase<TContentItem> list)
			where TContentItem : AMObject
		{
			Guard.NotNull(StringTable.Get(38229), list);

			ApplicationInfo appInfo = _applicationInfoProvider.Value.ApplicationInfo;
			if (appInfo == null)
				return null;
			// A list with no DataTableId yields null, not an empty list.
			if (!list.DataTableId.HasValue)
				return null;

			return appInfo.DataFields.Where(d => d.DataTableId == list.DataTableId.Value).ToList();
		}

		public DataTableInfo GetDataTable<TContentItem>(CMSListBase<TContentItem> list)
			where TContentItem : AMObject
		{
			Guard.NotNull(StringTable.Get(38229), list);

			ApplicationInfo appInfo = _applicationInfoProvider.Value.ApplicationInfo;
			if (appInfo == null)
				return null;
			if (!list.DataTableId.HasValue)
				return null;

			return appInfo.DataTables.FirstOrDefault(dt => dt.Id == list.DataTableId.Value);
		}

		/// <summary>
		/// Returns true only when a table was loaded and its rows were added to the list.
		/// Non-CMSList input, or no application info, gives false.
		/// </summary>
		public bool TryLoadFromStorage(object item)
		{
			ApplicationInfo appInfo = AppServices.MitaDex.ApplicationInfo;
			if (appInfo == null)
				return false;
			CMSList list = item as CMSList;
			if (list == null)
				return false;

			string fileName = string.Format(StringTable.Get(218590), list.Id);
			DataTable table = null;
			// If the storage load throws, the same file is read through a local path with the
			// serializer. If that also fails, table ends up null and the method returns false.
			try {
				table = AppServices.MitaDex.LoadTable(fileName, StorageOptions.Default.Location, appInfo);
			} catch {
				Log.Warning(StringTable.Get(218631), fileName);
				try {
					StorageFiles.WithLocalPath(appInfo, fileName, path => {
						DataTable loaded = new DataTable();
						DataTableSerializer.Read(File.OpenRead(path), loaded);
						table = loaded;
					});
				} catch {
					table = null;
				}
			}

			if (table != null) {
				// Indexing failures are only logged, and the rows are still converted and added.
				try {
					using (new PerformanceTimer(string.Format(StringTable.Get(218668), table.TableName), false)) {
						DataTableIndexer.Instance.Index(table);
					}
				} catch (Exception ex) {
					Log.Error(ex);
				}
				list.AddRange(DataTableConverter.ToObjects<CMSListContent>(table, StringTable.Get(125601)));
				list.Refresh();
				return true;
			}

			StorageFiles.Exists(appInfo, fileName);
			return false;
		}

		/// <summary>
		/// Only acts when a default language is set and the table has the id column. Otherwise the
		/// table comes back unchanged. Any exception while translating is logged, and the table is
		/// still returned.
		/// </summary>
		private DataTable ApplyTranslations(DataTable table)
		{
			ApplicationInfo appInfo = AppServices.Registry.ApplicationInfoProvider.ApplicationInfo;
			if (appInfo == null || string.IsNullOrEmpty(appInfo.DefaultLanguage))
				return table;
			if (table == null || !table.Columns.Contains(StringTable.Get(10694)))
				return table;

			string translationColumn = appInfo.DefaultLanguage;
			string language = StringHelper.Coalesce(LocalSettings.GetString(StringTable.Get(12406), string.Empty), LocalSettings.Language);

			try {
				if (StorageFiles.Exists(appInfo, DataStorage.TranslationsTableName)) {
					DataTable translations = AppServices.MitaDex.LoadTable(DataStorage.TranslationsTableName, StorageOptions.Default.Location, appInfo);
					if (translations == null)
						return table;

					// The column is chosen in order. An exact match on the language is tried
					// first, then its part before the first '-' (for example "de-AT" becomes
					// "de"). Last comes the default language, and if none exists the table is
					// returned untranslated.
					if (translations.Columns.Contains(language)) {
						translationColumn = language;
					} else if (language.Contains('-') && translations.Columns.Contains(language.Split('-').First())) {
						//Take only sublanguage part
						translationColumn = language.Split('-').First();
					} else if (!translations.Columns.Contains(translationColumn)) {
						Log.Error(StringTable.Get(218719));
						return table;
					}

					var translationRows = translations.Rows.Cast<DataRow>().ToList();
					var contentRows = table.Rows.Cast<DataRow>().ToList();

					// ToDictionary throws on duplicate upper-cased ids, and the catch below then
					// leaves the table untranslated.
					var columnsByRowId = contentRows
						.Select(row => new
						{
							Id = ValueConverter.ToStringOrEmpty(row[StringTable.Get(10694)]).ToUpper(),
							Columns = row.Table.Columns.Cast<DataColumn>().Select(column => column.ColumnName)
						})
						.ToDictionary(r => r.Id, r => r.Columns.ToList());

					//List of all rows and columns that are going to be translated
					var applicableTranslations = translationRows
						.Select(row => new { row, rowId = ValueConverter.ToStringOrEmpty(row[StringTable.Get(10694)]).ToUpper() })
						.Select(r => new { row = r, columnName = ValueConverter.ToStringOrEmpty(r.row[StringTable.Get(10867)]) })
						.Where(it => columnsByRowId.ContainsKey(it.row.rowId) && columnsByRowId[it.row.rowId].Contains(it.columnName, StringComparer.OrdinalIgnoreCase))
						.Select(it => new
						{
							RowId = it.row.rowId,
							ColumnName = it.columnName,
							TranslatedValue = ValueConverter.ToStringOrEmpty(it.row.row[translationColumn])
						})
						.GroupBy(it => it.RowId)
						.ToDictionary(g => g.Key, g => g.ToList());

					int translatedRows = 0, translatedFields = 0;
					foreach (DataRow row in contentRows) {
						string id = ValueConverter.ToStringOrEmpty(row[StringTable.Get(12341)]).ToUpper();
						if (applicableTranslations.ContainsKey(id)) {
							var rowTranslations = applicableTranslations[id];
							translatedRows += 1;
							// AcceptChanges marks the overwritten values as the row's original
							// values, so the translations do not appear as pending edits.
							row.BeginEdit();
							foreach (var translation in rowTranslations) {
								row[translation.ColumnName] = translation.TranslatedValue;
								translatedFields += 1;
							}
							row.AcceptChanges();
							row.EndEdit();
						}
					}
					Log.Info(StringTable.Get(218865), translatedRows, translatedFields, translationColumn);
				}
			} catch (Exception ex) {
				Log.Error(ex);
			}

			return table;
		}

		/// <summary>
		/// Only one computed expression is handled: a distance from the current location to the
		/// item. Any other name returns null.
		/// </summary>
		public object GetComputedValue(string expression, CMSListContent content)
		{
			Guard.NotNull(StringTable.Get(218956), expression);
			Guard.NotNull(StringTable.Get(218427), content);

			CMSList list;
			lock (AppServices.MitaDex.ApplicationInfo.CmsData) {
				list = AppServices.MitaDex.ApplicationInfo.CmsData.Find(content.CMSListId);
			}
			if (list == null) {
				Log.Error(StringTable.Get(218989));
				return null;
			}

			// The first three characters of the trimmed expression are dropped. An expression
			// shorter than three characters makes Remove throw.
			string name = expression.Trim().Remove(0, 3);
			if (string.IsNullOrEmpty(name)) {
				Log.Error(StringTable.Get(219197));
				return null;
			}

			if (name.ToLower() == StringTable.Get(114657)) {
				// The widget whose settings supply the column names is either the current widget
				// or one found by navigating from it.
				WidgetInfo widget = string.Equals(AppServices.CurrentWidget.WidgetId, StringTable.Get(120501), StringComparison.OrdinalIgnoreCase)
					? AppServices.CurrentWidget
					: WidgetNavigation.Find(AppServices.CurrentWidget, StringTable.Get(120501), true);

				string latitudeColumn = widget != null ? widget[StringTable.Get(219288)] : string.Empty;
				// A qualified setting keeps only the segment after its last '.', for example
				// "Table.Lat" becomes "Lat". When it is empty, the first list column with the
				// latitude data type is used instead.
				if (latitudeColumn != null && latitudeColumn.Contains(StringTable.Get(2643)))
					latitudeColumn = latitudeColumn.Split('.').Last();
				if (string.IsNullOrEmpty(latitudeColumn))
					latitudeColumn = CMSListExtensions.FindColumnName(list, f => f.DataTypeId == DataTypes.Ids.Latitude, 3);
				if (string.IsNullOrEmpty(latitudeColumn))
					return null;

				string longitudeColumn = widget != null ? widget[StringTable.Get(219315)] : string.Empty;
				if (longitudeColumn != null && longitudeColumn.Contains(StringTable.Get(2643)))
					longitudeColumn = longitudeColumn.Split('.').Last();
				if (string.IsNullOrEmpty(longitudeColumn))
					longitudeColumn = CMSListExtensions.FindColumnName(list, f => f.DataTypeId == DataTypes.Ids.Longitude, 3);
				if (string.IsNullOrEmpty(longitudeColumn))
					return null;

				double distance = IoCContainer.Current.Resolve<ILocationService>().DistanceToLocation(
					ValueConverter.ToDouble(content.GetValue(latitudeColumn)),
					ValueConverter.ToDouble(content.GetValue(longitudeColumn)));
				// An unknown distance gives an empty string. Otherwise the value is truncated to
				// an int, so 1234.9 becomes 1234.
				if (double.IsNaN(distance))
					return string.Empty;
				return (int)distance;
			}
			return null;
		}

		public ReadOnlyCollection<DataFieldLink> GetForeignManyKeysCLCs(CMSList list)
		{
			return GetForeignManyKeysCLCs<CMSListContent>(list);
		}

		/// <summary>
		/// Finds fields in other tables whose foreign table is this list's table. Each such field
		/// is joined to the CMS lists with that field's table, and the list column it points to is
		/// looked up by ForeignDataFieldId. The links are built with the flag set to true, and an
		/// empty collection is returned when nothing matches or the list is unknown.
		/// </summary>
		public ReadOnlyCollection<DataFieldLink> GetForeignManyKeysCLCs<TContentItem> (CMSListBase<TContentItem> list)
			where TContentItem : AMObject
		{
			Guard.NotNull(StringTable.Get(38229), list);
			ApplicationInfo appInfo = _applicationInfoProvider.Value.ApplicationInfo;
			bool appHasCmsData = appInfo != null;
			if (appHasCmsData) {
				lock (appInfo.CmsData) {
					appHasCmsData = appInfo.CmsData.ContainsKey (list.Id);
				}
			}
			if (!appHasCmsData) {
				Log.Error(StringTable.Get(219344));
				return new ReadOnlyCollection<DataFieldLink> (new List<DataFieldLink> ());
			}

			var foreignFields = new List<DataField> (appInfo.DataFields)
				.Where (d => d.IsForeign && d.ForeignDataTableId == list.DataTableId)
				.ToList ();
			List<CMSList> cmsLists;
			lock (appInfo.CmsData) {
				cmsLists = appInfo.CmsData.Values.ToList ();
			}
			// Unless ApplicationItemId is Guid.Empty, candidate lists are narrowed to those that
			// share it.
			if (list.ApplicationItemId != Guid.Empty)
				cmsLists = cmsLists.Where (l => l.ApplicationItemId == list.ApplicationItemId).ToList ();

			var result = foreignFields
				.Join (cmsLists, field => (Guid?)field.DataTableId, cmsList => cmsList.DataTableId, (field, cmsList) => new { externalDataField = field, externalCmsList = cmsList })
				.Select (pair => new {
					pair,
					localColumn = list.Fields.FirstOrDefault (f => f.Id == pair.externalDataField.ForeignDataFieldId)
				})
				.Where (x => x.localColumn != null)
				.Select (x => new DataFieldLink ((object)list as CMSList, x.localColumn, x.pair.externalCmsList, x.pair.externalDataField, true))
				.ToList ();
			if (result.Count > 0)
				return new ReadOnlyCollection<DataFieldLink> (result);

			return new ReadOnlyCollection<DataFieldLink> (new List<DataFieldLink> ());
		}

		public ReadOnlyCollection<DataFieldLink> GetLocalManyKeysCLCs(CMSList list)
		{
			return GetLocalManyKeysCLCs<CMSListContent>(list);
		}

		/// <summary>
		/// Does the reverse direction: this list's foreign fields are joined to the lists whose
		/// table they reference, with the flag set to false. Unlike the foreign variant, an unknown
		/// list gives null rather than an empty collection.
		/// </summary>
		public ReadOnlyCollection<DataFieldLink> GetLocalManyKeysCLCs<TContentItem> (CMSListBase<TContentItem> list)
			where TContentItem : AMObject
		{
			Guard.NotNull(StringTable.Get(38229), list);
			ApplicationInfo appInfo = _applicationInfoProvider.Value.ApplicationInfo;
			bool appHasCmsData = appInfo != null;
			if (appHasCmsData) {
				lock (appInfo.CmsData) {
					appHasCmsData = appInfo.CmsData.ContainsKey (list.Id);
				}
			}
			if (!appHasCmsData) {
				Log.Error(StringTable.Get(219344));
				return null;
			}

			var localForeignFields = list.Fields
				.Where (f => f.IsForeign)
				.ToList ();
			var cmsLists = new List<CMSList> (appInfo.CmsData.Values);
			if (list.ApplicationItemId != Guid.Empty)
				cmsLists = cmsLists.Where (l => l.ApplicationItemId == list.ApplicationItemId).ToList ();

			var result = cmsLists
				.Join (localForeignFields, l => l.DataTableId, f => f.ForeignDataTableId, (l, f) => new { cmsList = l, localColumn = f })
				.Select (pair => new {
					pair,
					foreignColumn = pair.cmsList.Fields.FirstOrDefault (f => f.Id == pair.localColumn.ForeignDataFieldId)
				})
				.Where (x => x.foreignColumn != null)
				.Select (x => new DataFieldLink ((object)list as CMSList, x.pair.localColumn, x.pair.cmsList, x.foreignColumn, false))
				.ToList ();

			// Foreign fields left without a link are resolved through web services that declare
			// the referenced table. For example, with 3 foreign fields and 1 link, the 2 missing
			// fields are looked up that way.
			if (result.Count < localForeignFields.Count) {
				var missingFields = localForeignFields
					.Where (f => result.FirstOrDefault (link => ReferenceEquals (link.LocalColumn, f)) == null)
					.ToList ();
				var processedFields = new List<DataField> ();
				foreach (DataField field in missingFields) {
					// processedFields skips fields that an earlier web service already linked, so
					// no field gets duplicate links from two services.
					if (processedFields.Contains (field))
						continue;

					WebServiceWidget webService = appInfo.Webservices.FirstOrDefault (w => w.Tables.Exists (t => t.Id == field.ForeignDataTableId));
					// Services whose contents are preloaded are skipped.
					if (webService == null || webService.HasContentsPreloaded)
						continue;

					List<CMSList> referencedLists = appInfo.GetReferencedAppData (webService.Tables);
					// The service is executed when the stored data is missing or covers fewer
					// tables than the service declares.
					if (referencedLists == null || referencedLists.Count == 0 || referencedLists.Count < webService.Tables.Count)
						referencedLists = new List<CMSList> (webService.Execute ());

					var links = referencedLists
						.Join (missingFields, l => l.DataTableId, f => f.ForeignDataTableId, (l, f) => new { cmsList = l, localColumn = f })
						.Select (pair => new {
							pair,
							foreignColumn = pair.cmsList.Fields.FirstOrDefault (f => f.Id == pair.localColumn.ForeignDataFieldId)
						})
						.Where (x => x.foreignColumn != null)
						.Select (x => new DataFieldLink ((object)list as CMSList, x.pair.localColumn, x.pair.cmsList, x.foreignColumn, false))
						.ToList ();
					if (links.Count > 0) {
						result.AddRange (links);
						processedFields.AddRange (links.Select (link => link.LocalColumn));
					}
				}
			}

			return new ReadOnlyCollection<DataFieldLink> (result);
		}

		public void SaveToStorage(CMSList list)
		{
			Guard.NotNull(StringTable.Get(219478), list);
			ApplicationInfo appInfo = _applicationInfoProvider.Value.ApplicationInfo;
			if (appInfo == null) {
				Log.Warning(StringTable.Get(219493));
				return;
			}
			// The DataTable is disposed once saved. The file name is the formatted table name plus
			// a fixed suffix.
			using (DataTable table = DataTableConverter.ToDataTable(list, string.Format(StringTable.Get(8950), list.Id))) {
				AppServices.MitaDex.SaveTable(table, table.TableName + StringTable.Get(108224), StorageOptions.Default.Location, appInfo);
			}
		}

		/// <summary>
		/// Compares by reference, so setting the same instance again raises nothing, while
		/// switching between null and an item does raise the event. The event is raised after the
		/// lock is released, with both the old and the new item.
		/// </summary>
		public void SetCurrentContent(CMSListContent content)
		{
			bool changed = false;
			CMSListContent previous = null;
			lock (_lock) {
				previous = _currentContent;
				if (!ReferenceEquals(previous, content)) {
					_currentContent = content;
					changed = true;
				}
			}
			if (changed)
				CurrentContentChanged?.Invoke(this, new CMSListContentChangedEventArgs(previous, content));
		}
	}
}
