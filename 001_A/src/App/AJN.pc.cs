/*
 * Keeps a locally stored book, keyed by drawing number, in step with the remote service reached
 * through Client. CheckBook compares the structure and content stamps cached in the configuration
 * manager with fresh ones that CheckOnline fetches. It then downloads the structure summary on the
 * calling thread and the content in a background task, merging them through
 * UpdateInformationTables and UpdateBookImages before saving the data set and the cached info. The
 * Processing field admits one drawing at a time: CheckBook sets it on entry and clears it in its
 * finally block, and Clear also empties it. Client must be assigned before CheckBook or
 * CheckOnline is called.
 */
using A;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Pelvedor;
using Pelvedor.Droid;
using Pelvedor.IoC;

namespace App
{
	/// <summary>
	/// Registered as the singleton ILocalServer, so the Processing guard is shared by every caller
	/// that resolves the interface.
	/// </summary>
	[Pelvedor.IoC.Registration(typeof(ILocalServer), Pelvedor.IoC.RegistrationType.Singleton, null)]
	internal sealed class LocalServer : ILocalServer
	{
		private IConfigurationManager _configurationManager;
		/// <summary>
		/// Assigned from outside; CheckBook asserts it is non-null and CheckOnline calls it without
		/// a check.
		/// </summary>
		private IWebServiceClient _client;
		/// <summary>
		/// Drawing number of the CheckBook call in progress; null or empty means no check is
		/// running.
		/// </summary>
		private string _processing;

		public LocalServer()
		{
			_configurationManager = DependencyResolver.Current.GetService<IConfigurationManager>();
		}

		public IWebServiceClient Client
		{
			get
			{
				return _client;
			}
			set
			{
				_client = value;
			}
		}

		private string Processing
		{
			get
			{
				return _processing;
			}
			set
			{
				_processing = value;
			}
		}

		/// <summary>
		/// Adds "Yes" to the caller's message list when the BookList value in the given table
		/// converts to true; otherwise the list is left as it is.
		/// </summary>
		private static void AddBookListFlags(List<string> messages, DataTable bookTables)
		{
			if (DataValue.AsBool(DataValue.Get(bookTables, new[] { nameof(RpdDataTables.BookList) })))
			{
                messages.Add("Yes");
			}
		}

		/// <summary>
		/// Drops the settings cache and the provider's data, and empties Processing so the next
		/// CheckBook call is not refused as busy.
		/// </summary>
		public void Clear()
		{
            Log.Debug("{0}", new object[] { nameof(LocalServer) + " : Clear" });
            ApplicationSettings.Instance.ClearCache();
            Processing = string.Empty;
            DataProvider.Instance.Reset();
		}

		/// <summary>
		/// Returns null for a missing or empty drawing number, or when the cached stamps already
		/// match the server's. Returns an empty list when another check is running. Otherwise
		/// returns the user-facing messages, while messageList collects timing and diagnostics that
		/// are only logged.
		/// </summary>
		public List<string> CheckBook(string drawingNo, ProgressCallback callback = null, bool wait = false)
		{
		    Preconditions.NotNull(Client);
            // Coalesce turns a null drawingNo into the empty drawing number, so null and the empty
            // value are both rejected, ignoring case.
            if (GenericsExtensions.Coalesce(drawingNo, ApplicationInfo.Empty.DrawingNo).Equals(ApplicationInfo.Empty.DrawingNo, StringComparison.OrdinalIgnoreCase))
            {
                Log.Debug(nameof(LocalServer) + " : CheckBook : Not a valid drawing number");
                return null;
            }
            var messages = new List<string>();

	        {
	            // Busy guard: a second call for the same drawing or a different one returns at
	            // once with an empty list instead of queueing.
	            if (!string.IsNullOrEmpty(Processing))
	            {
	                if (Processing.Equals(drawingNo, StringComparison.OrdinalIgnoreCase))
	                {
	                    Log.Debug(nameof(LocalServer) + " : " + nameof(CheckBook) + " : {0} must wait for completion", new object[] { drawingNo });
	                }
	                else
	                {
	                    Log.Warn(nameof(LocalServer) + " : " + nameof(CheckBook) + " : {0} or {1} is busy", new object[] { Processing, drawingNo });
	                }
	                return messages;
	            }
	            Processing = drawingNo;

	            // Forwards the client's progress to the caller for the duration of the check; the
	            // finally block unsubscribes it.
	            Client.ProgressCallback += callback;

	            var tAllStart = DateTime.UtcNow;
	            var elapsed = DateTime.UtcNow;
	            var messageList = new List<string>();

	            ApplicationInfo existingInfo = null;
	            // Snapshot of the remote stamps taken right after CheckOnline: index 0 is
	            // structure and index 1 is content. It is used later to set the content stamp and,
	            // in the finally block, to log any drift.
	            var excecutionModified = new ulong[2];
	            try
	            {
	                Task workTask = null;
	                DataSet dataSource = null;
	                var mergedCount = 0;
	                var mergeCount = 0;
	                var structureUpdated = false;

	                if (_configurationManager.BookCache.ContainsKey(Processing))
	                {
	                    messageList.Add("Found in settings");
	                    existingInfo = _configurationManager.BookCache[Processing];
	                    // Refreshes StructureModifiedNew and ContentModifiedNew from the server;
	                    // on failure the values read from the cache stay in place.
	                    CheckOnline(existingInfo, out existingInfo);
	                    excecutionModified[0] = existingInfo.StructureModifiedNew;
	                    excecutionModified[1] = existingInfo.ContentModifiedNew;

	                    // A StructureModified of 0 marks a book never synced, so it always goes on
	                    // to the checks even if the stamps match.
	                    if (existingInfo.StructureModified != 0)
	                    {
	                        if (existingInfo.StructureModifiedNew == existingInfo.StructureModified)
	                        {
	                            if (existingInfo.ContentModifiedNew == existingInfo.ContentModified)
	                            {
	                                messageList.Add("No need to check the contents");
	                                // Leaves before any download; the finally block still runs,
	                                // clears Processing and reports 100.
	                                return null;
	                            }
	                        }
	                    }

                        try
                        {
                            callback?.Invoke(30, "");
                            // Loads the previously saved local data set that the downloaded
                            // summary is merged into.
                            dataSource = DataProvider.Instance.GetInstance(StorageKeys.CmsLits, ApplicationInfoType.Master, existingInfo);
                            callback?.Invoke(40, "");
                        }
                        catch (ThreadAbortException)
	                    {
	                        /* Suppress this exception since it is caused by cancelling out of the previous activity. */
	                    }
	                    catch (Exception ex)
	                    {
	                        // In single-app mode a book whose local data cannot be loaded is
	                        // removed from the store and from the configuration before returning.
	                        if (ApplicationSettings.Instance.SingleAppMode)
	                        {
	                            Log.Info(nameof(LocalServer), "Save info check 2");
	                            DataProvider.BookStore.Default.Remove(Processing);
	                        }

	                        Log.Error(ex);
	                        Log.Warn("LocalServer : CheckBook : Not found");
	                        dataSource = null;
	                        messageList.Add(string.Format("Data not found : {0}", ex.ToString()));

	                        if (ApplicationSettings.Instance.SingleAppMode)
	                        {
	                            // Remove from config settings
	                            DataProvider.Instance.ApplicationInfo = null;
	                            ApplicationSettings.UpdateAppOption(ApplicationSettings.Instance.Configuration[nameof(ApplicationInfo)], false, false);
                                // This path returns the diagnostic messageList rather than
                                // messages.
                                return messageList;
                            }
                        }

                        // Zeroing both new stamps makes the content and structure checks below
                        // treat the book as unknown, so each fetches its data again.
                        if (dataSource == null)
	                    {
	                        existingInfo.ContentModifiedNew = 0;
                            existingInfo.StructureModifiedNew = 0;
	                    }
	                }
	                else
	                {
	                    messageList.Add("Not Found, creating app info");
	                    // A book absent from the cache starts with every stamp at 0, which forces
	                    // both the content and structure downloads.
	                    existingInfo = new ApplicationInfo { DrawingNo = drawingNo, ApplicationUser = Guid.Empty.ToString(), Version = 0, StructureModified = 0, ContentModified = 0, ContentModifiedNew = 0 ,StructureModifiedNew = 0};
	                    callback?.Invoke(35, "");
	                }

	                messageList.Add($@"{TimeInMs.GetInString(elapsed)}");

	                // True when no remote content stamp is known. In that case the task replaces
	                // the book tables through UpdateBookTables; otherwise it merges incrementally
	                // through UpdateBookImages.
	                var contentChanged = existingInfo.ContentModifiedNew == 0;
	                var contentUpdated = false;

	                if (existingInfo.ContentModifiedNew == 0 || existingInfo.ContentModified != existingInfo.ContentModifiedNew)
	                {
	                    if (existingInfo.ContentModified > existingInfo.ContentModifiedNew)
	                    {
	                        Log.Debug(nameof(LocalServer) + " : CheckBook : Book has ContentModified greater than ContentModifiedNew");
	                    }

	                    messageList.Add("Getting CmsInformation");
	                    if (existingInfo.ContentModifiedNew == 0) { Log.Trace("LocalServer : CheckBook : Checking file content, get CmsInfo because ContentModifiedNew not passed."); }
                        else { Log.Trace("LocalServer : CheckBook : Checking file content @{1} was last @{0}", new object[] { existingInfo.ContentModified, existingInfo.ContentModifiedNew }); }

                        // Content is fetched on a separate task. The state array holds
                        // existingInfo and the ContentModified value at launch, while mergeCount,
                        // contentUpdated and messages are shared with this method through the
                        // closure.
                        workTask = Task.Factory.StartNew(state =>
						                                 {
						                                     var taskStart = DateTime.UtcNow;

						                                     var data = state as object[];

						                                     var si = data[0] as ApplicationInfo;
						                                     var ct = (ulong) data[1];

                                                             try
                                                             {
                                                                 // Requests remote content for the drawing, passing
                                                                 // the content stamp captured at launch.
                                                                 using (var rpd = Client.GetRemoteData(si.DrawingNo, ct))
                                                                 {
                                                                     // ct % 0x1000000 logs only the low 24 bits of the
                                                                     // stamp; for example, 0x1234567890 logs as 0x567890.
                                                                     Log.Warn(nameof(LocalServer), "Content : Parallel Record Check : {0} for {1} from Content Has = {2}", new object[] { si.DrawingNo, ct % 0x1000000, DataSetExtensions.GetSummaryHash(rpd) });

                                                                     // No data means the connection failed; the finally
                                                                     // block still runs, and with contentUpdated false it
                                                                     // saves nothing.
                                                                     if (rpd == null)
                                                                     {
                                                                         Log.Info(nameof(LocalServer), "Content : Parallel Record Check : Connection Failed");

                                                                         return;
                                                                     }

                                                                     if (contentChanged)
                                                                     {
                                                                         DataSetExtensions.Trim(rpd, new string[0]);
                                                                         DependencyResolver.Current.GetService<ISpecificationServer>().UpdateBookTables(rpd, si);
                                                                         mergeCount = 1;
                                                                     }
                                                                     else
                                                                     {
                                                                         Log.Warn(nameof(LocalServer), "Content : Parallel Record Check : Trigger Book Structure Check");

                                                                         mergeCount = UpdateBookImages(rpd, si);
                                                                     }
                                                                 }

	                                             if (mergeCount >= 0)
	                                             {
	                                                 // si is the same object as existingInfo. A launch
	                                                 // stamp of 100 against a remote stamp of 120 counts
	                                                 // as a change, and the local content stamp is then
	                                                 // set from the snapshot and saved to the cache.
	                                                 if (ct != si.ContentModifiedNew)
	                                                 {
	                                                     messages.Add(string.Format("Had : {0} Change{1}", mergeCount, mergeCount == 1 ? string.Empty : "s"));

	                                                     si.ContentModified = existingInfo.ContentModified = excecutionModified[1];
	                                                     contentUpdated = true;
	                                                     _configurationManager.BookCache[drawingNo] = si;
	                                                     _configurationManager.SaveApplicationSettings();
	                                                 }
	                                             }
	                                         }
	                                         finally
	                                         {
	                                             Log.Info(nameof(LocalServer), "Parallel CheckBook : {0} since {1} for {2}", new object[] { TimeInMs.GetInString(taskStart), taskStart, ct });

                                                 if (contentUpdated)
	                                             {
	                                                 // Reloads the saved data set and raises its stored
	                                                 // data version to the new content stamp when the
	                                                 // stored value is lower.
	                                                 var savedSource = DataProvider.Instance.GetInstance(StorageKeys.CmsLits, ApplicationInfoType.Master, si);
	                                                 if (si.ContentModified > DataValue.AsULong(DataValue.Get(savedSource, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDDataVersionMS)))
	                                                 {
	                                                     savedSource.Tables[LocalServerMessages.BookInfo].Rows[0][ApplicationManager.DependentSystemParams.RPDDataVersionMS] = si.ContentModified;
	                                                     DataProvider.Instance.SaveInstance(savedSource, StorageKeys.CmsLits, ApplicationInfoType.Master, existingInfo);
	                                                 }
	                                             }
	                                         }
	                                     }, new object[] { existingInfo, existingInfo.ContentModified });
	                }

				    // The structure check below runs on this thread while the content task may
				    // still be running.
				    callback?.Invoke(75, "");

                    // Check Structure
                    if (existingInfo.StructureModifiedNew == 0 || existingInfo.StructureModified != existingInfo.StructureModifiedNew)
	                {
	                    if (existingInfo.StructureModified > existingInfo.StructureModifiedNew)
	                    {
	                        Log.Debug(nameof(LocalServer) + " : CheckBook : Book has StructureModified greater than StructureModifiedNew");
	                    }

	                    if (existingInfo.StructureModifiedNew == 0) { Log.Trace("LocalServer : CheckBook : Checking file structure, get CmsInfo because StructureModifiedNew not passed."); }
	                    else { Log.Trace("LocalServer : CheckBook : Checking file structure @{1} was last @{0}", new object[] { existingInfo.StructureModified, existingInfo.StructureModifiedNew }); }

	                    DataSet n=null;

                        // Download the structure
                        structureUpdated = true;
	                    // Downloads the structure summary, passing the last synced structure
	                    // stamp.
	                    n = Client.GetRemoteSummary(existingInfo.DrawingNo, existingInfo.StructureModified);

	                    Log.Warn(nameof(LocalServer), "CheckBook : Retrieved Summary : {0} for {1} from Structure Has = {2}", new object[] { existingInfo.DrawingNo, existingInfo.StructureModified % 0x1000000, DataSetExtensions.GetSummaryHash(n) });

	                    if (n == null)
	                    {
                            Log.Debug("LocalServer : CheckBook : Returning messages because server failed to respond");

	                        // Without a response, a never-synced book has no local tables to fall
	                        // back on. The exception lands in the outer catch, and messages,
	                        // holding "No Tables", is returned at the end.
	                        if (existingInfo.StructureModified == 0)
	                        {
	                            // Server didn't respond.
	                            messages.Add("No Tables");
                                throw new ApplicationException("Failed to update structure");
	                        }

                            // A book synced before keeps its existing local copy, and the method
                            // returns without touching the stamps.
                            return messages;
					    }

	                    // Update old tables
	                    if (DataValue.AsInt(DataValue.Get(n, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDDataVersionMS)) != 0)
	                    {
	                        // Supress the end date so that it doesn't trigger an update... 
	                        n.Tables[LocalServerMessages.BookInfo].Rows[0][ApplicationManager.DependentSystemParams.RPDDataVersionMS] = excecutionModified[1];
	                    }

	                    // Write the book flags
	                    var bookTables = n.Tables[LocalServerMessages.BookInfo];

	                    ulong fileRemoteModified, fileLocalModified;

	                    // With no remote structure stamp known, the stamp is taken from the
	                    // downloaded BookInfo table instead.
	                    if (existingInfo.StructureModifiedNew == 0)
	                    {
	                        // no info available about remote structure changed
	                        DataSetExtensions.Trim(n, new[] { LocalServerMessages.BookInfo });

	                        AddBookListFlags(messages, bookTables);

                            fileRemoteModified = DataValue.AsULong(DataValue.Get(bookTables, new[] { ApplicationManager.DependentSystemParams.RPDStructureDataVersionMS, LocalServerMessages.VersionDefault }));
	                        // Only moves the new structure stamp forward, never back.
	                        if (fileRemoteModified > existingInfo.StructureModifiedNew)
	                        {
	                            existingInfo.StructureModifiedNew = fileRemoteModified;
	                        }
	                    }
	                    else
	                    {
	                        AddBookListFlags(messages, bookTables);
	                    }

	                    callback?.Invoke(80, "");

	                    // With no local data set, the downloaded summary becomes the data set
	                    // itself and counts as one merge.
	                    if (dataSource == null)
	                    {
	                        dataSource = n;
	                        mergedCount++;
	                    }
	                    else
	                    {
                            mergedCount = UpdateInformationTables(dataSource, n);
                        }

                        callback?.Invoke(90, "");

                        // These values are read back only to log a mismatch with the expected
                        // stamps; the stamps are committed below either way.
                        fileRemoteModified = DataValue.AsULong(DataValue.Get(dataSource, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDDataVersionMS));
	                    fileLocalModified = DataValue.AsULong(DataValue.Get(dataSource, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDStructureDataVersionMS));

	                    if (fileRemoteModified != existingInfo.ContentModifiedNew)
	                    {
	                        Log.Info("LocalServer : CheckBook", "Retrieved summary info content modifed inconsistent {0} != {1}", new object[] { fileRemoteModified, existingInfo.ContentModifiedNew });
	                    }
	                    if (fileLocalModified != existingInfo.StructureModifiedNew)
	                    {
	                        Log.Info("LocalServer : CheckBook", "Retrieved summary info structure modifed inconsistent {0} != {1}", new object[] { fileLocalModified, existingInfo.StructureModifiedNew });
	                    }

	                    // Marks the local copy as current for both structure and content, so the
	                    // next CheckOnline comparison starts from these values.
	                    existingInfo.StructureModified = existingInfo.StructureModifiedNew;
	                    existingInfo.ContentModified = existingInfo.ContentModifiedNew;

	                    n.Dispose();
	                }
	                else
	                {
	                    callback?.Invoke(80, "");
	                }

	                // contentUpdated can only be true here if the background task has already
	                // finished its update.
	                if (mergedCount > 0 || contentUpdated)
	                {
	                    elapsed = DateTime.UtcNow;

	                    // For example, a count of 1 without a content update gives "1 Row ", and 3
	                    // with an update gives "3 Rows Synchronized Table Structure".
	                    messages.Add(string.Format("{0} Row{1} {2}", mergedCount, mergedCount == 1 ? string.Empty : "s", contentUpdated ? "Synchronized Table Structure" : string.Empty));

	                    if (contentUpdated)
	                    {
	                        // Sets both content stamps to the snapshot from CheckOnline, then
	                        // raises the data set's version to match if it is lower.
	                        existingInfo.ContentModified = existingInfo.ContentModifiedNew = excecutionModified[1];

	                        if (existingInfo.ContentModified > DataValue.AsULong(DataValue.Get(dataSource, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDDataVersionMS)))
	                        {
	                            dataSource.Tables[LocalServerMessages.BookInfo].Rows[0][ApplicationManager.DependentSystemParams.RPDDataVersionMS] = existingInfo.ContentModified;
	                        }

	                        contentUpdated = false;
	                    }

	                    // Image rows are stored in their own cached file. A first save writes the
	                    // whole table; later saves merge into the stored table and write it back
	                    // only when rows changed. The table is then removed from dataSource before
	                    // SaveInstance.
	                    if (dataSource.Tables.Contains(LocalServerMessages.ImageContent))
	                    {
	                        Log.Info(nameof(LocalServer), "CheckBook : Saving image content");
	                        FileStorage.Run(() =>
	                        {
	                            using (var imageTable = dataSource.Tables[LocalServerMessages.ImageContent])
	                            {
	                                var imageCount = imageTable.Rows.Count;
	                                if (!FileStorage.Exists(existingInfo, StorageKeys.CachedBookName))
	                                {
	                                    DataProvider.Instance.SaveInstanceTable(imageTable, StorageKeys.CachedBookName, ApplicationInfoType.Master, existingInfo);
	                                }
	                                else
	                                {
	                                    using (var stream = new MemoryStream())
	                                    using (var localImageTable = new DataTable(LocalServerMessages.ImageContent))
	                                    {
	                                        // Reads the stored image table through a memory stream
	                                        // so the downloaded rows can be merged into it.
	                                        FileStorage.Read(existingInfo, StorageKeys.CachedBookName, ApplicationInfoType.Master, stream);
	                                        TableSerializer.Read(stream, localImageTable);
	                                        imageCount = DataSetExtensions.MergeWith(localImageTable, imageTable);
	                                        if (imageCount > 0)
	                                        {
	                                            DataProvider.Instance.SaveInstanceTable(localImageTable, StorageKeys.CachedBookName, ApplicationInfoType.Master, existingInfo);
	                                        }
	                                    }
	                                }

	                                dataSource.Tables.Remove(imageTable);
	                                ListExtensions.AddFormat(messageList, "Images : {0}", new object[] { imageCount });
	                            }
	                        });
	                    }

	                    // Persists the merged data set under the CmsLits key for this book.
	                    DataProvider.Instance.SaveInstance(dataSource, StorageKeys.CmsLits, ApplicationInfoType.Master, existingInfo);

	                    if (mergedCount > 0)
	                    {
	                        // When the provider currently holds a different drawing, the
	                        // configuration manager merges this book into it and may replace
	                        // existingInfo.
	                        if (DataProvider.Instance.ApplicationInfo != null)
	                        {
	                            if (!DataProvider.Instance.ApplicationInfo.DrawingNo.Equals(existingInfo.DrawingNo, StringComparison.OrdinalIgnoreCase))
	                            {
	                                _configurationManager.MergeBook(dataSource, existingInfo, out existingInfo, callback);
	                            }
	                        }
	                        // In single-app mode an empty file is created at the configured Image
	                        // path if it does not exist yet.
	                        if (ApplicationSettings.Instance.SingleAppMode)
	                        {
	                            if (!String.IsNullOrEmpty(ApplicationSettings.Instance.Image))
	                            {
	                                if (!FileStorage.Exists(null, ApplicationSettings.Instance.Image))
	                                {
	                                    FileStorage.Run(null, ApplicationSettings.Instance.Image, path => File.CreateText(path).Close(), false);
	                                }
	                            }
	                        }

	                        ListExtensions.AddFormat(messageList, "Changes made @{0} : {1}", new object[] { TimeInMs.GetInString(elapsed), mergedCount });
	                    }
	                }

	                callback?.Invoke(95, "");

                    // Save the app info if any changes were made
	                if (mergedCount > 0 || structureUpdated)
	                {
	                    _configurationManager.BookCache[drawingNo] = existingInfo;
	                    _configurationManager.SaveApplicationSettings();
	                }

	                callback?.Invoke(96, "");

	                // The wait flag only applies to an incremental content check. A full
	                // replacement (contentChanged) is never waited on here, and the task then
	                // finishes on its own.
	                if (wait && workTask != null && !contentChanged)
	                {
	                    var ts = DateTime.UtcNow;
	                    // Any exception thrown inside the task surfaces here, wrapped by WaitAll,
	                    // and is handled by the outer catch.
	                    Task.WaitAll(workTask);
	                    ListExtensions.AddFormat(messageList, "Wait for file comparisson : {0}", new object[] { TimeInMs.GetInString(ts) });
	                    if (contentUpdated)
	                    {
	                        contentUpdated = false;

	                        if (existingInfo.ContentModified > DataValue.AsULong(DataValue.Get(dataSource, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDDataVersionMS)))
	                        {
	                            dataSource.Tables[LocalServerMessages.BookInfo].Rows[0][ApplicationManager.DependentSystemParams.RPDDataVersionMS] = existingInfo.ContentModified;
	                            DataProvider.Instance.SaveInstance(dataSource, StorageKeys.CmsLits, ApplicationInfoType.Master, existingInfo);
	                        }
	                    }
	                }
	                else if (workTask != null)
	                {
	                    // Without waiting, the version is fixed up here only if the task has
	                    // already completed; otherwise its own finally block does that work.
	                    if (!workTask.IsCompleted)
	                    {
	                        messageList.Add("Compare in background...");
	                    }
	                    else
	                    {
	                        if (contentUpdated)
	                        {
	                            contentUpdated = false;

	                            if (existingInfo.ContentModified > DataValue.AsULong(DataValue.Get(dataSource, LocalServerMessages.BookInfo, ApplicationManager.DependentSystemParams.RPDDataVersionMS)))
	                            {
	                                dataSource.Tables[LocalServerMessages.BookInfo].Rows[0][ApplicationManager.DependentSystemParams.RPDDataVersionMS] = existingInfo.ContentModified;
	                                DataProvider.Instance.SaveInstance(dataSource, StorageKeys.CmsLits, ApplicationInfoType.Master, existingInfo);
	                            }
	                        }
	                    }
	                }
	            }
	            catch (ThreadAbortException)
	            {
					/* Suppress this exception since it is caused by cancelling out of the previous activity. */
	                ListExtensions.AddFormat(messageList, "Cancelled @{0}", new object[] { TimeInMs.GetInString(tAllStart) });
	            }
	            catch (Exception ex)
	            {
	                // Catches the structure failure thrown above and any other error; the messages
	                // gathered so far are still returned.
	                Log.Error(ex);
	            }
	            finally
	            {
	                // Runs on every exit, including the early returns, so the callback never stays
	                // attached to the shared client.
	                Client.ProgressCallback -= callback;
	                callback?.Invoke(100, "");

	                // Releases the busy guard for the next CheckBook call.
	                Processing = string.Empty;
	                Log.Debug(
	                    nameof(LocalServer) + " : CheckBook : Complete in {0} for {1} : {2}{3} : {4}",
	                    new object[] { TimeInMs.GetInString(tAllStart), GenericsExtensions.Coalesce(drawingNo, "none"), messages.Count < 1 ? "Nothing to update" : "Updated ", wait ? " and Waited" : string.Empty, string.Join(" : ", messageList) });
	                if (existingInfo != null)
	                {
	                    // Compares the stamps captured after CheckOnline with the final ones and
	                    // logs any difference; a snapshot of 0 means no stamp was known and is
	                    // skipped.
	                    if (excecutionModified[0] != 0)
	                    {
	                        if (excecutionModified[0] != existingInfo.StructureModified)
	                        {
	                            Log.Debug(nameof(LocalServer) + " : CheckBook Post Structure Change Comparisson : session memory {0} vs instance memory {1}", new object[] { excecutionModified[0], existingInfo.StructureModified });
	                        }
	                    }

	                    if (excecutionModified[1] != 0)
	                    {
	                        if (excecutionModified[1] != existingInfo.ContentModified)
	                        {
	                            Log.Debug(nameof(LocalServer) + " : CheckBook Post Content Change Comparisson : session memory {0} vs instance memory {1}", new object[] { excecutionModified[1], existingInfo.ContentModified });
	                        }
	                    }
	                }
	            }
	        }

	        // When the method gets here, the content task may still be adding to this list.
	        return messages;
        }

		/// <summary>
		/// Returns how many changes were merged. For example, 3 image rows merged, one new list
		/// table (1), another list table with 2 merged rows, and UpdateContent returning true gives
		/// 3 + 1 + 2 + 1 = 7. Unlike the image step, a bad list table name or an unreadable list
		/// file throws out of the method.
		/// </summary>
		public int UpdateBookImages(DataSet remoteRegionNames, ApplicationInfo applicationInfo)
		{
			if (remoteRegionNames == null)
			{
				throw new ArgumentNullException(nameof(remoteRegionNames), "remote Region names required");
			}

			if (applicationInfo == null)
			{
				throw new ArgumentNullException(nameof(ApplicationInfo), "application info required");
			}

			var mergeCount = 0;
			var updateCount = 0;
			try
			{
				if (remoteRegionNames.Tables.Contains(LocalServerMessages.ImageContent))
				{
					var remoteImageTable = remoteRegionNames.Tables[LocalServerMessages.ImageContent];

					if (remoteImageTable != null)
					{
						// Images already cached are merged row by row, matched on BookInfoId and
						// ImageKey; with no cached file, the remote table is saved as it is and
						// counts as one change.
						var path = StorageKeys.CachedBookName;

						if (FileStorage.Exists(applicationInfo, path))
						{
							var localImageTable = DataProvider.Instance.FetchInstanceTable(path, ApplicationInfoType.Master, applicationInfo);

							if (localImageTable != null)
							{
								var imageCount = DataSetExtensions.MergeRows(localImageTable, remoteImageTable, new[] { LocalServerMessages.BookInfoId, LocalServerMessages.ImageKey }, new string[0]);
								if (imageCount > 0)
								{
									mergeCount += imageCount;
									DataProvider.Instance.SaveInstanceTable(localImageTable, path, ApplicationInfoType.Master, applicationInfo);
								}
							}
						}
						else
						{
							mergeCount++;
							DataProvider.Instance.SaveInstanceTable(remoteImageTable, path, ApplicationInfoType.Master, applicationInfo);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A failure while handling images is only logged, so the list tables below are
				// still processed.
				Log.Info(nameof(UpdateBookImages) + " : {0}", new object[] { ex });
			}

			// Only tables whose lower-cased name starts with the list prefix are handled; the
			// remainder of the name must parse as the list's Guid.
			foreach (var remoteTable in remoteRegionNames.Tables.Cast<DataTable>().Where(table => table.TableName.ToLowerInvariant().StartsWith(LocalServerMessages.CmsListPrefixLowerCase)))
			{
				updateCount = 0;
				DataTable localTable = null;
				Guid listId;

				if (!Guid.TryParse(remoteTable.TableName.Substring(LocalServerMessages.CmsListPrefix.Length), out listId))
				{
					throw new ApplicationException("Invalid list table name");
				}

				CmsList cmsList;
				// CmsData is locked while it is searched for the list entry.
				lock (applicationInfo.CmsData)
				{
					cmsList = applicationInfo.CmsData.FirstOrDefault(entry => entry.Key.Equals(listId)).Value;
				}

				// A table with no matching list is still saved; only the reload flag below is
				// skipped.
				if (cmsList == null)
				{
					Log.Warn(nameof(LocalServer) + " : " + nameof(UpdateBookImages) + " : Table {0} has no list in {1}", new object[] { remoteTable.TableName, applicationInfo.DrawingNo });
				}

				// Each list table has its own file, named from the table name.
				var fileName = string.Format(LocalServerMessages.CmsListFileFormat, remoteTable.TableName);
				if (FileStorage.Exists(applicationInfo, fileName))
				{
					try
					{
						localTable = DataProvider.Instance.FetchInstanceTable(fileName, ApplicationInfoType.Master, applicationInfo);
					}
					catch (Exception ex)
					{
						Log.Error(ex);
						FileStorage.Run(applicationInfo, fileName, path => TableSerializer.Read(File.OpenRead(path), localTable));
					}

					if (localTable != null)
					{
						updateCount += DataSetExtensions.MergeWith(localTable, remoteTable);
					}
					else
					{
						throw new ApplicationException(string.Format("Failed to load {0}", fileName));
					}
				}
				else
				{
					// A list with no stored file takes the remote table as it is and counts as one
					// change.
					localTable = remoteTable;
					updateCount++;
				}

				if (updateCount > 0)
				{
					DataProvider.Instance.SaveInstanceTable(localTable, fileName, ApplicationInfoType.Master, applicationInfo);
					// Clearing Loaded makes the list reload its contents from the file just saved.
					if (cmsList != null)
					{
						((CmsList<CMSListContent>)cmsList).Loaded = false;
					}
					mergeCount += updateCount;
				}
			}

			// The specification server gets the whole data set as well; a true result adds one to
			// the count.
			if (DependencyResolver.Current.GetService<ISpecificationServer>().UpdateContent(remoteRegionNames, applicationInfo))
			{
				mergeCount++;
			}

			return mergeCount;
		}

		/// <summary>
		/// Merges remote information tables into the local set and returns the count. For example,
		/// remote table A with 2 changed rows, table B missing locally and table C lacking a
		/// BookInfoId column give 2 + 1 = 3.
		/// </summary>
		public int UpdateInformationTables(DataSet localRegionNames, DataSet remoteRegionNames)
		{
			var mergeCount = 0;
			var missingTables = new List<string>();

			foreach (DataTable remoteTable in remoteRegionNames.Tables)
			{
				// Only tables with a BookInfoId column are treated as information tables; others
				// are skipped with a warning.
				if (!remoteTable.Columns.Contains(LocalServerMessages.BookInfoId))
				{
					// Not an information table ?
					Log.Warn(nameof(LocalServer) + " : " + nameof(UpdateInformationTables) + " : Table {0} doesn't match information table structure.", new object[] { remoteTable.TableName });
					continue;
				}

				if (localRegionNames.Tables.Contains(remoteTable.TableName))
				{
					// A remote table with no rows leaves an existing local table untouched and
					// adds nothing.
					if (remoteTable.Rows.Count > 0)
					{
						var updateCount = DataSetExtensions.MergeWith(localRegionNames.Tables[remoteTable.TableName], remoteTable);
						if (updateCount > 0)
						{
							Log.Trace(nameof(UpdateInformationTables) + " : Updated {0} rows in information table {1}", new object[] { updateCount, remoteTable });
						}
						mergeCount += updateCount;
						continue;
					}
				}

				// Tables missing locally count as one change each and are imported after the loop
				// has finished.
				if (!localRegionNames.Tables.Contains(remoteTable.TableName))
				{
					missingTables.Add(remoteTable.TableName);
					mergeCount++;
				}
			}

			foreach (var tableName in missingTables)
			{
				Log.Trace(nameof(UpdateInformationTables) + " : Added missing information table {0}", new object[] { tableName });
				DataSetExtensions.ImportTable(tableName, remoteRegionNames, localRegionNames, false);
			}

			return mergeCount;
		}

		/// <summary>
		/// Updates the given info in place and returns the same object through checkedInfo. When
		/// the server gives no info or the call fails, the new stamps keep their earlier values.
		/// </summary>
		public void CheckOnline(ApplicationInfo applicationInfo, out ApplicationInfo checkedInfo)
		{
			try
			{
				using (var remoteInfo = Client.GetRemoteInfo(applicationInfo.DrawingNo))
				{
					if (remoteInfo != null)
					{
						// Both stamps are read from the AppInfo table of the remote reply.
						applicationInfo.StructureModifiedNew = DataValue.AsULong(DataValue.Get(remoteInfo, LocalServerMessages.AppInfo, LocalServerMessages.StructureModified));
						applicationInfo.ContentModifiedNew = DataValue.AsULong(DataValue.Get(remoteInfo, LocalServerMessages.AppInfo, LocalServerMessages.ContentModified));
					}
				}
			}
			catch (ThreadAbortException)
			{
				/* Suppress this exception since it is caused by cancelling out of the previous activity. */
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			checkedInfo = applicationInfo;
		}
	}
}
