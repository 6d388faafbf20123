/*
 * Run first fills DataObject from the cached table when nothing is loaded yet and raises
 * Completed. It then hands RCSuccessEventHandler to TFL.MitaDex.OL when there is still no data,
 * when a refresh is forced, or when the cache file is at least Timeout old. The handler raises
 * Progress, runs the command through api and picks a result table. It merges that table into the
 * cached one or replaces it, passes the result back with FileName when the merge reported a
 * change, and rebuilds DataObject. It raises Completed on success and Failed with null when no
 * usable table comes back, and callers read the list through TryGetList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using A;

namespace Pelvedor.Models.CMSResult {

    /// <summary>
    /// Retrieves tabular content through a command URI, merges it into a locally cached table and exposes it
    /// as a list of CMSListContent. The cached copy is used until it is older than Timeout, which defaults to 30 minutes.
    /// </summary>
    internal sealed class CMSResult : JFL {
        /// <summary>
        /// Resolved once in the constructor; its JE value is passed to every cache lookup, read and
        /// write and supplies the folder used for LastCacheWriteTime.
        /// </summary>
        private readonly FML _pondStuff;
        /// <summary>
        /// Executes the command text in RCSuccessEventHandler through PE.
        /// </summary>
        private IRL api;
        private List<string> _mergeColumns;
        private event MQL __ACompletionHandler;
        private event MUL __BFailureHandler;
        private event Action __CStartHandler;
        private event Action __DSingleProgressHandler;
        private bool _canUpdate;
        private object _dataObject;
        private string _fileName;
        private Func<string> _getCommand;
        private string _tableName;
        private bool _skipMerge;
        private Action<CMSResult, DataSet> _preProcessHandler;
        private Action<CMSResult, DataSet> _postProcessHandler;

        /// <summary>
        /// Public constructors chain into this one, so the api setup, CanRefresh and the Timeout
        /// default are in place before the arguments are stored.
        /// </summary>
        private CMSResult() {
            _pondStuff = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();
            api = new IRL(GPO.O(495716), typeof(RGE));
            api.arf(Pelvedor.IoC.ServiceLocator.Default.Resolve<SGE>());

            CanRefresh = true;
            Timeout = TimeSpan.FromMinutes(30);
        }

        public CMSResult(Func<string> getCommand, string tableName, string fileName) : this(getCommand, tableName, fileName, false) { }
        /// <summary>
        /// The command is kept as a function and evaluated anew on each handler run, so it can
        /// produce different text for each refresh.
        /// </summary>
        public CMSResult(Func<string> getCommand, string tableName, string fileName, bool skipMerge) : this() {
            CJL.H(GPO.O(495751), getCommand);
            GetCommand = getCommand;
            TableName = tableName;
            FileName = fileName;
            SkipMerge = skipMerge;
        }

        public bool CanRefresh { get { return _canUpdate; } set { _canUpdate = value; } }

        public DateTime LastCacheWriteTime {
            get {
                // With no cached file this returns MinValue, so DateTime.Now minus it is far above
                // any Timeout and Run always treats the cache as stale.
                if (TOL.amn(_pondStuff.JE, FileName)) {
                    // Starts at MinValue, so it stays MinValue if the lambda does not assign it.
                    DateTime cacheWriteTime = DateTime.MinValue;
                    TOL.U(() => {
                        cacheWriteTime = System.IO.File.GetLastWriteTime(System.IO.Path.Combine(_pondStuff.JE.CacheFolder, FileName));
                    });
                    return cacheWriteTime;
                }
                return DateTime.MinValue;
            }
        }

        public object DataObject { get { return _dataObject; } set { _dataObject = value; } }
        internal string FileName { get { return _fileName; } set { _fileName = value; } }
        internal Func<string> GetCommand { get { return _getCommand; } private set { _getCommand = value; } }
        internal string TableName { get { return _tableName; } private set { _tableName = value; } }
        internal bool SkipMerge { get { return _skipMerge; } private set { _skipMerge = value; } }
        internal Action<CMSResult, DataSet> PreProcessDataSetHandler { get { return _preProcessHandler; } set { _preProcessHandler = value; } }
        internal Action<CMSResult, DataSet> PostProcessDataSetHandler { get { return _postProcessHandler; } set { _postProcessHandler = value; } }

        /// <summary>
        /// Created on first access so callers can add key columns through the getter; a non-empty
        /// list makes the merge use ELL.LE keyed on these columns.
        /// </summary>
        internal List<string> MergeColumns {
            get {
                if (_mergeColumns == null) {
                    _mergeColumns = new List<string>();
                }
                return _mergeColumns;
            }
        }

        internal TimeSpan Timeout { get; set; }

        public event MQL Completed { add { __ACompletionHandler += value; } remove { __ACompletionHandler -= value; } }
        public event MUL Failed { add { __BFailureHandler += value; } remove { __BFailureHandler -= value; } }
        public event Action Started { add { __CStartHandler += value; } remove { __CStartHandler -= value; } }
        public event Action Progress { add { __DSingleProgressHandler += value; } remove { __DSingleProgressHandler -= value; } }

        /// <summary>
        /// Progress is raised before the request, so subscribers hear of a refresh even when it
        /// later fails.
        /// </summary>
        void RCSuccessEventHandler(Pelvedor.ProgressCallback progressCB, object obj) {
            SerFail();

            bool wasEncoded = false;
            object returnedValue = api.PE(GetCommand(), out wasEncoded);

            if (returnedValue != null) {
                DataSet ds = returnedValue as DataSet;

                if (ds != null) {
                    PreProcessDataSetHandler?.Invoke(this, ds);

                    DataTable newResults = null;

                    // A named table must be present; if it is missing, Failed is raised and the
                    // name is logged, and neither the cache nor DataObject is touched.
                    if (!string.IsNullOrWhiteSpace(TableName)) {
                        if (ds.Tables.Contains(TableName)) {
                            newResults = ds.Tables[TableName];
                        } else {
                            SerFail(null);
                            QXL.Z(GPO.O(495520), TableName);
                            return;
                        }
                    } else {
                        // Without a TableName, the tables whose lower-cased names start with the
                        // prefix from GPO.O(256089) are candidates, and the first in ds.Tables
                        // order wins.
                        var possibleTableNames = ds.Tables.Cast<DataTable>().Where(x => {
                            return (x.TableName.ToLower().StartsWith(GPO.O(256089)));
                        }).Select(x => x.TableName).ToList();

                        if (possibleTableNames.Count == 0) {
                            SerFail(null);
                            return;
                        }

                        newResults = ds.Tables[possibleTableNames.FirstOrDefault()];
                    }

                    int entityMerged = 0;
                    DataTable currentResults = LoadCachedTable();

                    // With no cache or with SkipMerge, the new table replaces the old one
                    // outright, and entityMerged is set to 1 so the replacement is still passed on
                    // and rebuilt.
                    if (currentResults == null || SkipMerge) {
                        currentResults = newResults;
                        entityMerged = 1;
                    } else {
                        // Columns that only the new table has are added to the cached table before
                        // merging, while columns that only the cache has are kept.
                        foreach (DataColumn dc in newResults.Columns.Cast<DataColumn>()) {
                            if (!currentResults.Columns.Contains(dc.ColumnName)) {
                                QXL.HE(GPO.O(495637), dc.ColumnName);
                                currentResults.Columns.Add(dc.ColumnName, dc.DataType);
                            }
                        }

                        // The order of merge strategies is: key on MergeColumns; else, when both
                        // tables carry the column named by GPO.O(237528), use ELL.EE; else replace
                        // the cached table.
                        if (MergeColumns.Count > 0) {
                            entityMerged = ELL.LE(currentResults, newResults, _mergeColumns.ToArray());
                        } else {
                            if (currentResults.Columns.Contains(GPO.O(237528)) && newResults.Columns.Contains(GPO.O(237528))) {
                                entityMerged = ELL.EE(currentResults, newResults);
                            } else {
                                currentResults = newResults;
                                entityMerged = 1;
                            }
                        }
                    }

                    // When the merge reports zero, the table is not passed back, so
                    // LastCacheWriteTime keeps its old value and the next Run refreshes again.
                    if (entityMerged > 0) {
                        TFL.MitaDex.OL(currentResults, FileName, PPL.N.Y, _pondStuff.JE);
                    }

                    // The list is also built when DataObject is still null, so a first run that
                    // merges nothing still yields data.
                    if(entityMerged > 0 || DataObject == null) {
                        DataObject = ELL.HE<CMSListContent>(currentResults, GPO.O(253290));
                    }

                    // The post handler sees the raw DataSet after DataObject is updated and before
                    // Completed is raised.
                    PostProcessDataSetHandler?.Invoke(this, ds);

                    SerFail2();
                    return;
                }
            }

            // Reached when PE returns null or something other than a DataSet.
            SerFail(null);
        }

        /// <summary>
        /// SerFail with an argument raises Failed, SerFail without one raises Progress, and
        /// SerFail2 raises Completed.
        /// </summary>
        void SerFail(object exception) {
            __BFailureHandler?.Invoke(exception);
        }

        void SerFail() {
            __DSingleProgressHandler?.Invoke();
        }

        void SerFail2() {
            __ACompletionHandler?.Invoke();
        }

        DataTable LoadCachedTable() {
            if (TOL.amn(_pondStuff.JE, FileName)) {
                return TFL.MitaDex.OL(FileName, PPL.N.Y, _pondStuff.JE);
            }
            return null;
        }

        /// <summary>
        /// Only CMSListContent is supported; any other T gives false and null, as does a DataObject
        /// that is null or not such a list.
        /// </summary>
        public bool TryGetList<T>(out IList<T> list) {
            if (typeof(T).Equals(typeof(CMSListContent))) {
                list = this.DataObject as IList<T>;
                return (list != null);
            }
            list = null;
            return false;
        }

        public void Run(bool force = false) {
            if (GetCommand == null) {
                // With no command this only logs; no events are raised.
                QXL.Z(GPO.O(495390));
            } else {
                // The cached list is published at once, so Completed can fire twice: once for
                // cached data and again after the refresh.
                if (this.DataObject == null) {
                    var tempTable = LoadCachedTable();
                    if (tempTable != null) {
                        DataObject = ELL.HE<CMSListContent>(tempTable, GPO.O(253290));
                        SerFail2();
                    }
                }

                // For example, with Timeout at 30 minutes and a cache written 45 minutes ago, 45
                // is at least 30, so a refresh is started.
                if (this.DataObject == null || force || (DateTime.Now - LastCacheWriteTime) >= Timeout) {
                    TFL.MitaDex.OL(new HZE.GGE(RCSuccessEventHandler), null, null);
                }
            }
        }

        [System.Obsolete("The network request will be ignored and is here because of legacy code", true)]
        public RJE Request { get; set; }
    }
}
