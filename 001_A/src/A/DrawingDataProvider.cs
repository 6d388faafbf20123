/*
 * Keeps a drawing's locally stored datasets in step with what Client returns, using the versions
 * held in ApplicationInfo records in _cp.IC. D is the entry point. It refuses a second drawing
 * while Processing is set and refreshes the remote versions through T. It then starts a background
 * task for content, which merges through N or APB, and on the calling thread loads structure and
 * merges it into the main dataset through Q. Finally it saves the datasets and records the new
 * versions in _cp.IC. The background task and the caller share results, contentSaved, mainDataset,
 * nfo and _cp, so they change them only under a lock on the results list.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pelvedor.IoC;
namespace A
{
    /// <summary>
    /// Registered as a singleton for JYB, so _processing and _client are shared by every caller
    /// that resolves this instance.
    /// </summary>
    [AVB(typeof(JYB), RegistrationType.Singleton, null)]
    internal sealed class DrawingDataProvider : JYB
    {
        /// <summary>
        /// Resolved once in the constructor. Its IC dictionary maps a drawing number to that
        /// drawing's ApplicationInfo, and D calls DB() after each change to IC.
        /// </summary>
        FYB _cp;
        SWC _client;
        /// <summary>
        /// Drawing that D is working on, or empty when idle. D returns early instead of starting a
        /// second drawing while this is set.
        /// </summary>
        string _processing;
        public DrawingDataProvider()
        {
            _cp = FJB.ct_.R<FYB>();
        }
        /// <summary>
        /// Must be assigned before D or T is called, since both call members on it directly.
        /// </summary>
        public SWC Client { get { return _client; } set { _client = value; } }
        /// <summary>
        /// Drawing no of processing data
        /// </summary>
        private string Processing { get { return _processing; } set { _processing = value; } }

        /// <summary>
        /// Called by D on the calling thread with the structure table. It adds one fixed entry to
        /// results when PHB.U accepts the value read from the table.
        /// </summary>
        static void DefinitionFilter(List<string> results, DataTable table)
        {
            object definition = PHB.T(table, new[] { KOZ.Z(258082) });
            if (PHB.U(definition))
            {
                // The content task may add to results at the same time.
                lock (results)
                {
                    results.Add(KOZ.Z(258101));
                }
            }
        }

        /// <summary>
        /// Creates the file, or truncates an existing one, to zero length and closes it at once. D
        /// passes it as the writer for a new empty blob.
        /// </summary>
        static void CreateEmptyFile(string path)
        {
            File.CreateText(path).Close();
        }

        /// <summary>
        /// Case-insensitive prefix test on the table name, used by N to pick the list tables out of
        /// a content dataset.
        /// </summary>
        static bool IsListTable(DataTable table)
        {
            return table.TableName.ToLowerInvariant().StartsWith(KOZ.Z(254659));
        }

        /// <summary>
        /// Clears Processing among its other calls, so a D call that was refused as busy can run
        /// again afterwards.
        /// </summary>
        public void G()
        {
            PJB.BC(KOZ.Z(86512), new object[] { KOZ.Z(258196) });
            MM.AZ.WZ();
            Processing = string.Empty;
            ESB.MitaDex.EB();
        }

        /// <summary>Pobiera dane ze źródła i aktualizuje je.</summary>
        /// <param name="drawing">Identyfikator schematu</param>
        /// <param name="progressCallback">Procedura zgłaszająca bieżący procent wykonania (0-100%)</param>
        /// <param name="wait">Czy chcesz poczekać na zakończenie pobierania zawartości, zanim wrócisz z metody</param>
        /// <returns>Tablica informacji o aktualnie wykonywanych lub wykonanych operacjach.</returns>
        public List<string> D(string drawing, ProgressCallback progressCallback = null, bool wait = false)
        {
            ILB.C(Client);
            // A drawing that YDB.C turns into the empty drawing number, compared ignoring case,
            // makes D return null rather than a list, so callers must handle both null and empty
            // results.
            if (YDB.C(drawing, ApplicationInfo.Empty.DrawingNo).Equals(ApplicationInfo.Empty.DrawingNo, StringComparison.OrdinalIgnoreCase)) { PJB.BC(KOZ.Z(258231)); return null; }

            List<string> results = new List<string> { };
            // This busy check comes before the try block, so returning here leaves Processing and
            // the Client.T subscription untouched. The caller gets an empty list whether the same
            // drawing or another one is in progress.
            if (false == string.IsNullOrEmpty(Processing))
            {
                if (Processing.Equals(drawing, StringComparison.OrdinalIgnoreCase)) { PJB.BC(KOZ.Z(91695), new object[] { drawing }); } else { PJB.R(KOZ.Z(258288), new object[] { Processing, drawing }); }
                return results;
            }
            // Processing is set before the handler is added. The finally block removes the handler
            // and clears Processing, so every later exit path undoes both.
            Processing = drawing;
            Client.T += progressCallback;
            DateTime started = DateTime.UtcNow, stepStarted = DateTime.UtcNow;
            var details = new List<String> { };
            ApplicationInfo nfo = null;
            // Snapshot of the remote versions read by T: index 0 is structure and index 1 is
            // content. The content task stamps index 1 as the saved content version, and the
            // finally block compares both against what nfo ends with.
            ulong[] versions = new ulong[2];
            try
            {
                Task contentTask = null;
                DataSet mainDataset = null;
                DataSet oDataset = null;
                // loadersToSave counts changes from the structure merge, and contentCount is
                // written by the content task. Together with structureLoaded they decide whether
                // anything is saved and recorded below.
                int loadersToSave = 0;
                int contentCount = 0;
                bool structureLoaded = false;

                // A drawing already in _cp.IC is refreshed against its stored versions. An unknown
                // drawing gets a new ApplicationInfo with every version zero, so both content and
                // structure load in full.
                if (_cp.IC.ContainsKey(Processing))
                {
                    details.Add(KOZ.Z(258385));
                    nfo = _cp.IC[Processing];
                    // T writes the remote versions into the same object's New fields, so nfo keeps
                    // referring to the instance stored in _cp.IC.
                    T(nfo, out nfo);
                    versions[0] = nfo.StructureModifiedNew;
                    versions[1] = nfo.ContentModifiedNew;

                    // Up-to-date shortcut. For example, StructureModified 5 with
                    // StructureModifiedNew 5 and ContentModified 7 with ContentModifiedNew 7
                    // returns null, and the finally block still runs. A StructureModified of 0
                    // means the structure was never loaded, so the shortcut is never taken then.
                    if (nfo.StructureModified != 0 && nfo.StructureModifiedNew == nfo.StructureModified && nfo.ContentModifiedNew == nfo.ContentModified)
                    {
                        details.Add(KOZ.Z(258406));
                        return null;
                    }

                    // Loads the locally stored main dataset. On a failure in single-app mode the
                    // method returns the details list instead of results, after the calls below.
                    try
                    {
                        progressCallback?.Invoke(30, "");
                        mainDataset = ESB.MitaDex.ama(KZB.ch_, XMB.N.T, nfo);
                        progressCallback?.Invoke(40, "");
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                    }
                    catch (System.Exception ex)
                    {
                        if (MM.AZ.SingleAppMode)
                        {
                            PJB.FC(KOZ.Z(91197), KOZ.Z(258427));
                            ESB.OSB.W.CB(Processing);
                        }
                        PJB.W(ex);
                        PJB.R(KOZ.Z(258480));
                        mainDataset = null;
                        details.Add(string.Format(KOZ.Z(258553), ex.ToString()));
                        if (MM.AZ.SingleAppMode)
                        {
                            ESB.MitaDex.ZB = null;
                            MM.RZ(MM.AZ.Configuration[KOZ.Z(88044)], false, false);
                            return details;
                        }
                    }

                    // Without a local main dataset both New versions are forced to 0. That makes
                    // fullContent true and sends the structure step down its full-load path,
                    // rebuilding everything from Client.
                    if (mainDataset == null)
                    {
                        nfo.ContentModifiedNew = ulong.MinValue;
                        nfo.StructureModifiedNew = ulong.MinValue;
                    }
                }
                else
                {
                    details.Add(KOZ.Z(89596));
                    nfo = new ApplicationInfo
                    {
                        DrawingNo = drawing,
                        ApplicationUser = Guid.Empty.ToString(),
                        Version = 0,
                        StructureModified = ulong.MinValue,
                        ContentModified = ulong.MinValue,
                        ContentModifiedNew = ulong.MinValue,
                        StructureModifiedNew = ulong.MinValue,
                    };
                    progressCallback?.Invoke(35, "");
                }

                details.Add(string.Format(KOZ.Z(258572), KAB.C(stepStarted)));

                // Fixed before the task starts: a ContentModifiedNew of 0 means content is
                // replaced as a whole through APB, and any other value means it is merged
                // incrementally through N.
                bool fullContent = 0 == nfo.ContentModifiedNew;
                bool contentSaved = false;

                // Content loads when the remote version is 0 or differs from the stored one. For
                // example, stored 3 with remote 5 starts a load from version 3.
                if (ulong.MinValue == nfo.ContentModifiedNew || nfo.ContentModified != nfo.ContentModifiedNew)
                {
                    if (nfo.ContentModified > nfo.ContentModifiedNew)
                        PJB.BC(KOZ.Z(258597));
                    details.Add(KOZ.Z(112091));
                    if (0 == nfo.ContentModifiedNew)
                        PJB.CC(KOZ.Z(258747));
                    else
                        PJB.CC(KOZ.Z(258804), nfo.ContentModified, nfo.ContentModifiedNew);
                    // The task state carries nfo itself and the ContentModified value at start.
                    // info is therefore the same object the caller keeps changing, while version
                    // stays fixed even if the caller later changes nfo.ContentModified.
                    contentTask = Task.Factory.StartNew(state =>
                    {
                        DateTime loadStarted = DateTime.UtcNow;
                        object[] args = state as object[];
                        ApplicationInfo info = args[0] as ApplicationInfo;
                        ulong version = (ulong)args[1];
                        try
                        {
                            using (DataSet content = Client.N(info.DrawingNo, version))
                            {
                                PJB.R(KOZ.Z(259137), KOZ.Z(593895), new object[] { info.DrawingNo, version % 0x01000000, global::MitaDex.DBHelper.Describe(content) });
                                if (null == content)
                                {
                                    PJB.FC(KOZ.Z(259137), KOZ.Z(593944));
                                    return;
                                }
                                // A full load cleans the dataset and hands it to APB, counting it
                                // as one change. An incremental load counts the changes N reports.
                                if (fullContent)
                                {
                                    global::MitaDex.DBHelper.CleanupDataSet(content, new string[0]);
                                    APB appData = FJB.ct_.R<APB>();
                                    appData.T(content, info);
                                    contentCount = 1;
                                }
                                else
                                {
                                    PJB.R(KOZ.Z(259137), KOZ.Z(594029));
                                    contentCount = N(content, info);
                                }
                            }
                            // Saving is recorded only when the requested version differs from the
                            // remote one. For example, a request from 3 with remote 5 sets
                            // ContentModified to versions[1] and stores info in _cp.IC.
                            if (contentCount >= 0 && version != info.ContentModifiedNew)
                            {
                                // results, contentSaved and the provider info are shared with the
                                // calling thread, so they are changed under a lock on results.
                                lock (results)
                                {
                                    results.Add(string.Format(KOZ.Z(594068), contentCount, contentCount == 1 ? string.Empty : KOZ.Z(259715)));
                                    info.ContentModified = nfo.ContentModified = versions[1];
                                    contentSaved = true;
                                    _cp.IC[drawing] = info;
                                    _cp.DB();
                                }
                            }
                        }
                        finally
                        {
                            PJB.FC(KOZ.Z(259137), KOZ.Z(594117), new object[] { KAB.C(loadStarted), loadStarted, version });
                            // When content was saved, the task re-reads the stored main dataset.
                            // If its content version is older, it stamps the newer version into
                            // the captured mainDataset and saves it. mainDataset is a captured
                            // local, so this sees whatever the caller has assigned by then,
                            // including null.
                            lock (results)
                            {
                                if (contentSaved)
                                {
                                    DataSet stored = ESB.MitaDex.ama(KZB.ch_, XMB.N.T, info);
                                    if (null != mainDataset && info.ContentModified > PHB.amp(PHB.T(stored, KOZ.Z(91074), KOZ.Z(255861))))
                                    {
                                        mainDataset.Tables[KOZ.Z(91074)].Rows[0][KOZ.Z(255861)] = info.ContentModified;
                                        ESB.MitaDex.ZB(mainDataset, KZB.ch_, XMB.N.T, nfo);
                                    }
                                }
                            }
                        }
                    }, new object[] { nfo, nfo.ContentModified });
                }
                progressCallback?.Invoke(75, "");

                // Same rule as for content: structure loads when the remote version is 0 or
                // differs from the stored one, starting from StructureModified.
                if (ulong.MinValue == nfo.StructureModifiedNew || nfo.StructureModified != nfo.StructureModifiedNew)
                {
                    if (nfo.StructureModified > nfo.StructureModifiedNew)
                        PJB.BC(KOZ.Z(258871));

                    if (0 == nfo.StructureModifiedNew)
                        PJB.CC(KOZ.Z(259005));
                    else
                        PJB.CC(KOZ.Z(259066), nfo.StructureModified, nfo.StructureModifiedNew);

                    structureLoaded = true;
                    oDataset = Client.D(nfo.DrawingNo, nfo.StructureModified);

                    PJB.R(KOZ.Z(259137), KOZ.Z(259164), new object[] { nfo.DrawingNo, nfo.StructureModified % 0x01000000, global::MitaDex.DBHelper.Describe(oDataset) });
                    // With no structure dataset, a drawing never loaded (StructureModified 0) adds
                    // an entry to results and throws. The outer catch passes the exception to
                    // PJB.W and results is still returned. Otherwise the method returns without
                    // touching _cp.IC.
                    if (null == oDataset)
                    {
                        PJB.BC(KOZ.Z(259209));
                        if (0 == nfo.StructureModified)
                        {
                            lock (results)
                            {
                                results.Add(KOZ.Z(86977));
                            }
                            throw new System.ApplicationException(KOZ.Z(259296));
                        }

                        return results;
                    }

                    // A nonzero content version in the loaded structure is overwritten with the
                    // snapshot versions[1], so it matches the remote content version read by T.
                    if (PHB.amt(PHB.T(oDataset, KOZ.Z(91074), KOZ.Z(255861))) != 0)
                        oDataset.Tables[KOZ.Z(91074)].Rows[0][KOZ.Z(255861)] = versions[1];

                    DataTable oDataTable = oDataset.Tables[KOZ.Z(91074)];
                    // On a full structure load the dataset is cleaned first. StructureModifiedNew
                    // is raised to the version found in the table when that is larger, for example
                    // from 0 to 42.
                    if (0 == nfo.StructureModifiedNew)
                    {
                        global::MitaDex.DBHelper.CleanupDataSet(oDataset, new[] { KOZ.Z(91074) });
                        DefinitionFilter(results, oDataTable);
                        object ver = PHB.T(oDataTable, new[] { KOZ.Z(255824), KOZ.Z(259452) });
                        var val = PHB.amp(ver);
                        if (val > nfo.StructureModifiedNew)
                            nfo.StructureModifiedNew = val;
                    }
                    else
                        DefinitionFilter(results, oDataTable);

                    progressCallback?.Invoke(80, "");

                    // Without a local main dataset the loaded structure becomes the main dataset
                    // and counts as one change. Otherwise Q merges it in and returns the number of
                    // changes.
                    if (mainDataset == null)
                    {
                        mainDataset = oDataset;
                        loadersToSave++;
                    }
                    else
                        loadersToSave = Q(mainDataset, oDataset);

                    progressCallback?.Invoke(90, "");
                    // These checks only report mismatches between the versions inside the merged
                    // dataset and the New values; they change nothing.
                    ulong contentVersion = PHB.amp(PHB.T(mainDataset, KOZ.Z(91074), KOZ.Z(255861)));
                    ulong structureVersion = PHB.amp(PHB.T(mainDataset, KOZ.Z(91074), KOZ.Z(255824)));
                    if (contentVersion != nfo.ContentModifiedNew)
                        PJB.FC(KOZ.Z(259471), KOZ.Z(259498), new object[] { contentVersion, nfo.ContentModifiedNew });

                    if (structureVersion != nfo.StructureModifiedNew)
                        PJB.FC(KOZ.Z(259471), KOZ.Z(259575), new object[] { structureVersion, nfo.StructureModifiedNew });

                    // Marks both versions as applied. The content version is set here whether or
                    // not the content task has finished.
                    nfo.StructureModified = nfo.StructureModifiedNew;
                    nfo.ContentModified = nfo.ContentModifiedNew;

                    oDataset.Dispose();
                }
                else
                    progressCallback?.Invoke(80, "");

                // The save step runs when the structure merge changed something or the content
                // task has already saved content.
                if (loadersToSave > 0 || contentSaved)
                {
                    stepStarted = DateTime.UtcNow;
                    // The content task adds to results, sets contentSaved and saves the main
                    // dataset on its own thread, so this step holds the same lock.
                    lock (results)
                    {
                        string strSave = string.Format(KOZ.Z(259656), loadersToSave, (loadersToSave == 1 ? string.Empty : KOZ.Z(259715)), (contentSaved ? KOZ.Z(259718) : string.Empty));
                        results.Add(strSave);
                        if (contentSaved)
                        {
                            // Content already saved by the task is stamped into the main dataset
                            // before it is saved, but only when it raises the stored version.
                            nfo.ContentModified = nfo.ContentModifiedNew = versions[1];
                            if (nfo.ContentModified > PHB.amp(PHB.T(mainDataset, KOZ.Z(91074), KOZ.Z(255861))))
                            {
                                mainDataset.Tables[KOZ.Z(91074)].Rows[0][KOZ.Z(255861)] = nfo.ContentModified;
                            }
                            contentSaved = false;
                        }

                        // The list table is kept out of the main dataset. It is written on its own
                        // under KZB.O, merged into the stored copy when one exists, and the lambda
                        // then removes it from mainDataset.
                        if (mainDataset.Tables.Contains(KOZ.Z(235016)))
                        {
                            PJB.FC(KOZ.Z(249956), KOZ.Z(259751));
                            FileManager.PerformOperation(() =>
                            {
                                using (DataTable lists = mainDataset.Tables[KOZ.Z(235016)])
                                {
                                    int count = lists.Rows.Count;
                                    if (!FileManager.BlobExists(nfo, KZB.O))
                                    {
                                        ESB.MitaDex.ZB(lists, KZB.O, XMB.N.T, nfo);
                                    }
                                    else
                                    {
                                        using (MemoryStream stream = new MemoryStream())
                                        using (DataTable stored = new DataTable(KOZ.Z(235016)))
                                        {
                                            FileManager.LoadEncryptedBlob(nfo, KZB.O, XMB.N.T, stream);
                                            BZB.I(stream, stored);
                                            // MergeTable returns the number of changes, and the
                                            // stored table is rewritten only when it is above
                                            // zero. The count is reported in details either way.
                                            count = global::MitaDex.DBHelper.MergeTable(stored, lists);
                                            if (count > 0)
                                            {
                                                ESB.MitaDex.ZB(stored, KZB.O, XMB.N.T, nfo);
                                            }
                                        }
                                    }
                                    mainDataset.Tables.Remove(lists);
                                    PDB.C(details, KOZ.Z(594253), new object[] { count });
                                }
                            });
                        }
                        ESB.MitaDex.ZB(mainDataset, KZB.ch_, XMB.N.T, nfo);
                    }

                    if (loadersToSave > 0)
                    {
                        // _cp.PB is called only when ESB.MitaDex.ZB holds a different drawing,
                        // compared ignoring case. It can replace nfo with another instance through
                        // its out parameter.
                        if (ESB.MitaDex.ZB != null)
                        {
                            if (!ESB.MitaDex.ZB.DrawingNo.Equals(nfo.DrawingNo, StringComparison.OrdinalIgnoreCase))
                            {
                                _cp.PB(mainDataset, nfo, out nfo, progressCallback);
                            }

                        }

                        // In single-app mode, a configured local storage name with no blob gets an
                        // empty blob written through CreateEmptyFile.
                        if (MM.AZ.SingleAppMode)
                        {
                            if (false == string.IsNullOrEmpty(MM.AZ.AZ))
                            {
                                if (false == FileManager.BlobExists((ApplicationInfo)null, MM.AZ.AZ))
                                {
                                    string localStorage = MM.AZ.AZ;
                                    FileManager.SaveBlob((ApplicationInfo)null, localStorage, CreateEmptyFile, false);
                                }
                            }
                        }

                        PDB.C(details, KOZ.Z(259838), new object[] { KAB.C(stepStarted), loadersToSave });
                    }
                }
                progressCallback?.Invoke(95, "");

                // Stored under the lock on results because the content task also writes
                // _cp.IC[drawing] and calls DB().
                if (loadersToSave > 0 || structureLoaded)
                {
                    lock (results)
                    {
                        _cp.IC[drawing] = nfo;
                        _cp.DB();
                    }
                }

                progressCallback?.Invoke(96, "");

                // Waiting applies only to incremental content. A full content load is never waited
                // for even when wait is true, and its task saves and stamps on its own.
                if (wait && null != contentTask && false == fullContent)
                {
                    DateTime waitStarted = DateTime.UtcNow;
                    Task.WaitAll(contentTask);
                    PDB.C(details, KOZ.Z(259867), new object[] { KAB.C(waitStarted) });

                    if (contentSaved)
                    {
                        contentSaved = false;
                        if (nfo.ContentModified > PHB.amp(PHB.T(mainDataset, KOZ.Z(91074), KOZ.Z(255861))))
                        {
                            mainDataset.Tables[KOZ.Z(91074)].Rows[0][KOZ.Z(255861)] = nfo.ContentModified;
                            ESB.MitaDex.ZB(mainDataset, KZB.ch_, XMB.N.T, nfo);
                        }
                    }
                }
                else if (null != contentTask)
                {
                    // Without waiting, a task still running leaves only a note in details. A
                    // finished task that saved content gets its version stamped into the main
                    // dataset here.
                    if (false == contentTask.IsCompleted)
                        details.Add(KOZ.Z(259892));
                    else if (contentSaved)
                    {
                        contentSaved = false;
                        if (nfo.ContentModified > PHB.amp(PHB.T(mainDataset, KOZ.Z(91074), KOZ.Z(255861))))
                        {
                            mainDataset.Tables[KOZ.Z(91074)].Rows[0][KOZ.Z(255861)] = nfo.ContentModified;
                            ESB.MitaDex.ZB(mainDataset, KZB.ch_, XMB.N.T, nfo);
                        }

                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                PDB.C(details, KOZ.Z(259923), new object[] { KAB.C(started) });
            }
            catch (System.Exception ex)
            {
                PJB.W(ex);
            }
            finally
            {
                // Removes the handler added before the try, reports 100 percent and frees
                // Processing, so the next D call is accepted.
                Client.T -= progressCallback;
                progressCallback?.Invoke(100, "");
                Processing = string.Empty;

                PJB.BC(KOZ.Z(259970), new object[] { KAB.C(started), YDB.C(drawing, KOZ.Z(260037)), results.Count < 1 ? KOZ.Z(260069) : KOZ.Z(260050), wait ? KOZ.Z(260092) : string.Empty, string.Join(KOZ.Z(133534), details) });

                if (null != nfo)
                {
                    // A snapshot version of 0 is skipped. Otherwise a mismatch is reported, for
                    // example versions[0] 9 while nfo.StructureModified is still 4 after an early
                    // return.
                    if (0 != versions[0])
                    {
                        if (versions[0] != nfo.StructureModified)
                        {
                            PJB.BC(KOZ.Z(260109), new object[] { versions[0], nfo.StructureModified });
                        }
                    }
                    if (0 != versions[1])
                    {
                        if (versions[1] != nfo.ContentModified)
                        {
                            PJB.BC(KOZ.Z(260249), new object[] { versions[1], nfo.ContentModified });
                        }
                    }
                }
            }

            // Apart from the null and details returns above, the caller gets this list, which may
            // be empty when nothing was saved.
            return results;
        }

        /// <summary>
        /// Merges a content dataset into the drawing's stored blobs and returns the number of
        /// changes. Each null argument throws ArgumentNullException. For example, two changed rows
        /// in the shared list, one new list table and APB.U returning true give 4.
        /// </summary>
        public int N(DataSet resources, ApplicationInfo nfo)
        {
            if (null == resources)
                throw new ArgumentNullException(KOZ.Z(260385), KOZ.Z(260418));
            if (null == nfo)
                throw new ArgumentNullException(KOZ.Z(91436), KOZ.Z(260463));

            int count = 0;
            int changed = 0;
            try
            {
                // Exceptions in this first step are reported and swallowed, so a failure here
                // still lets the per-list tables below be processed.
                if (resources.Tables.Contains(KOZ.Z(235016)))
                {
                    var va = resources.Tables[KOZ.Z(235016)];
                    if (null != va)
                    {
                        var loaderToSave = KZB.O;
                        if (FileManager.BlobExists(nfo, loaderToSave))
                        {
                            var loader = ESB.MitaDex.ZB(loaderToSave, XMB.N.T, nfo);
                            if (null != loader)
                            {
                                // Merged using the two named key columns. The stored blob is
                                // rewritten only when the merge changed rows; with no stored blob
                                // the incoming table is saved as it is and counts as one.
                                int mod = global::MitaDex.DBHelper.MergeTable(loader, va, new string[] { KOZ.Z(235832), KOZ.Z(235936) }, new string[0]);
                                if (mod > 0)
                                {
                                    count += mod;
                                    ESB.MitaDex.ZB(loader, loaderToSave, XMB.N.T, nfo);
                                }
                            }
                        }
                        else
                        {
                            ++count;
                            ESB.MitaDex.ZB(va, loaderToSave, XMB.N.T, nfo);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                PJB.FC(KOZ.Z(260516), new object[] { ex });
            }

            var listTables = resources.Tables.Cast<DataTable>().Where(IsListTable);
            foreach (var loader in listTables)
            {
                PCB alias = null;
                changed = 0;
                DataTable commandName = null;
                Guid listId;

                // Each list table name must end in a Guid after the prefix; otherwise an
                // ApplicationException leaves N and reaches the caller.
                if (false == Guid.TryParse(loader.TableName.Substring(KOZ.Z(254636).Length), out listId))
                    throw new System.ApplicationException(KOZ.Z(260591));

                // nfo.CmsData is locked while it is searched. A list with no matching entry is
                // only reported, and still merged and saved.
                lock (nfo.CmsData)
                {
                    alias = nfo.CmsData.FirstOrDefault(item => item.Key.Equals(listId)).Value;
                }

                if (null == alias)
                    PJB.R(KOZ.Z(260642), new object[] { loader.TableName, nfo.DrawingNo });

                string specification = string.Format(KOZ.Z(241938), loader.TableName);
                // An existing stored list is merged into, and a null result after loading throws.
                // A list with no stored blob is saved as it is and counts as one change.
                if (FileManager.BlobExists(nfo, specification))
                {
                    try
                    {
                        commandName = ESB.MitaDex.ZB(specification, XMB.N.T, nfo);
                    }
                    catch (System.Exception ex)
                    {
                        PJB.W(ex);
                        FileManager.LoadBlob(nfo, specification, path => BZB.I(File.OpenRead(path), commandName));
                    }
                    if (null != commandName)
                    {
                        changed += global::MitaDex.DBHelper.MergeTable(commandName, loader);
                    }
                    else
                    {
                        throw new System.ApplicationException(string.Format(KOZ.Z(260912), specification));
                    }
                }
                else
                {
                    commandName = loader;
                    ++changed;
                }
                // Only a changed list is rewritten, clears MC on its matching CmsData entry and
                // adds to the count.
                if (changed > 0)
                {
                    ESB.MitaDex.ZB(commandName, specification, XMB.N.T, nfo);

                    if (null != alias)
                    {
                        alias.MC = false;
                    }
                    count += changed;
                }
            }

            // APB gets the whole dataset last, and a true result from U adds one to the count.
            var appData = FJB.ct_.R<APB>();
            if (appData.U(resources, nfo))
                ++count;

            return count;
        }

        /// <summary>
        /// Merges the tables of source into target and returns the number of changes. Tables
        /// lacking the key column are only reported. Existing tables add their merge count, and
        /// each missing table adds one. For example, one table lacking the key, one existing table
        /// with 3 changes and one missing table give 4.
        /// </summary>
        public int Q(DataSet target, DataSet source)
        {
            int count = 0;
            var missing = new List<string>();
            foreach (DataTable table in source.Tables)
            {
                if (!table.Columns.Contains(KOZ.Z(235832)))
                {
                    PJB.R(KOZ.Z(260965), new object[] { table.TableName });
                }
                else if (target.Tables.Contains(table.TableName))
                {
                    if (table.Rows.Count > 0)
                    {
                        int changed = global::MitaDex.DBHelper.MergeTable(target.Tables[table.TableName], table);
                        if (changed > 0)
                            PJB.CC(KOZ.Z(261068), new object[] { changed, table });
                        count += changed;
                    }
                }
                else
                {
                    missing.Add(table.TableName);
                    ++count;
                }
            }

            // Missing tables are handled after enumeration of source.Tables has finished, each
            // through CleanupDataSet with source and target.
            foreach (string name in missing)
            {
                PJB.CC(KOZ.Z(261111), new object[] { name });
                global::MitaDex.DBHelper.CleanupDataSet(name, source, target, false);
            }
            return count;
        }

        /// <summary>
        /// Reads the remote structure and content versions from the dataset returned by Client.G
        /// into nfo's New fields. If the dataset is null or an exception occurs, those fields keep
        /// their previous values. result is the nfo passed in, not a copy.
        /// </summary>
        public void T(ApplicationInfo nfo, out ApplicationInfo result)
        {
            try
            {
                using (var oDataset = Client.G(nfo.DrawingNo))
                {
                    if (null != oDataset)
                    {
                        nfo.StructureModifiedNew = PHB.amp(PHB.T(oDataset, KOZ.Z(261200), KOZ.Z(261219)));
                        nfo.ContentModifiedNew = PHB.amp(PHB.T(oDataset, KOZ.Z(261200), KOZ.Z(261254)));
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Exception ex)
            {
                PJB.W(ex);
            }
            result = nfo;
        }
    }
}
