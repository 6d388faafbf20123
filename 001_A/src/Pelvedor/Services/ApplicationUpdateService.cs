using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Pelvedor.IoC;
using MitaDex;

using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace Pelvedor.Services
{
    [IoC.ServiceRegistration(typeof(IApplicationUpdateService), RegistrationType.Singleton)]
	class ApplicationUpdateService : IApplicationUpdateService
	{
		IApplicationService applicationService;

		public virtual IPelvedorService Client { get; set; }
		string Processing { get; set; }

		public ApplicationUpdateService()
		{
			this.applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
		}

		/// <summary>
		/// Does a very basic data integrity check on some central columns of the application table
		/// </summary>
		/// <param name="updateLog">We log things here which should cause the front end to report them to the poor user</param>
		/// <param name="dtApplicationInfo">The application table user to be checked</param>
		private static void ValidateApplicationState(List<string> updateLog, DataTable dtApplicationInfo)
		{
			//Check if the application has been deleted
			if (Global.DBBool(Global.FirstField(dtApplicationInfo, "isdeleted")))
			{
				updateLog.Add("[sys_error][000][application has been deleted.]");
			}
		}

		/// <summary>
		/// Cancel the current update operation. Will be ignore if no update is running.
		/// </summary>
		public void CancelUpdate()
		{
			Log.Info("LiveView", "Cancelling update");
			RuntimeBase.Base.Cancel();
		    Processing = string.Empty;
			AppData.MitaDex.KillTasks();
		}

		/// <summary>
		/// Gets the update.
		/// </summary>
		/// <param name="drawingNumber">The drawing number.</param>
		/// <param name="progressCallback">The progress callback</param>
		/// <param name="forceFullUpdate">If set, this method will not return before the content have been updated.</param>
		public List<string> CheckForUpdate(string drawingNumber, ProgressCallback progressCallback = null, bool forceFullUpdate = false)
		{
			Arg.NotNull(Client);
			// A null, empty or placeholder drawing number is rejected before Processing is set, so
			// it never blocks a later update.
			if (drawingNumber.OrWhenNullOrEmpty(ApplicationInfo.Empty.DrawingNo).Equals(ApplicationInfo.Empty.DrawingNo, StringComparison.OrdinalIgnoreCase))
			{
				Log.Info("Update with empty app. Abort");
				return null;
			}

			var updateLog = new List<string>();

			//Check if we already started updating this drawingnumber
			if (!string.IsNullOrEmpty(Processing))
			{
				if (Processing.Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
				{
					Log.Info("Already updating {0}", drawingNumber);
				}
				else
				{
					Log.Warning("Double update: {0} is busy, {1} has interrupted.", Processing, drawingNumber);
				}
				return updateLog;
			}

			//Set the current updating state
			Processing = drawingNumber;

			// Substitutes a no-op so the progress calls below need no null checks.
			progressCallback = progressCallback ?? delegate { };
			Client.Progress += progressCallback;

			// -- Measure time used for this update --
			DateTime start = DateTime.UtcNow;
			DateTime timer = DateTime.UtcNow;
			var stats = new List<string>();

			// -- Update logic beginning --
			ApplicationInfo app = null;
			// Holds the server targets apart from app, because app's own "New" values are zeroed
			// or changed during the update; the finally block compares against these.
			ulong[] serverTimestamps = new ulong[2];                    //Index 0 is structure, 1 is content

			try
			{
				//Prepare update for new or existing apps
				Task contentTask = null;
				DataSet dsCurrentStructure = null;
				DataSet dsStructureUpdates = null;
				int structureChanges = 0;
				int contentChanges = 0;

				if (applicationService.InstalledApplications.ContainsKey(this.Processing))
				{
					stats.Add("app exists");
					app = applicationService.InstalledApplications[this.Processing];
					// Returns null when the server reports the same timestamps or the timestamps
					// could not be fetched; the caller then has nothing to update.
					if (!UpdateApplicationInfo(app))
					{
						stats.Add("timestamps");
						return null;
					}

					Log.TraceWithCategory("data,liveview", $"Server[{Processing}] s:{app.StructureModifiedNew} c:{app.ContentModifiedNew}, app[{app.DrawingNo}] s:{app.StructureModified} c:{app.ContentModified} t:{app.Ticket} v:{app.Version}");
					serverTimestamps[0] = app.StructureModifiedNew;
					serverTimestamps[1] = app.ContentModifiedNew;

					try
					{
						progressCallback(30, "");
						dsCurrentStructure = AppData.MitaDex.ReadEncryptedDataSet(MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, app);
						progressCallback(40, "");
					}
					catch  (ThreadAbortException) { }
					catch (Exception e)
					{
						//In case of an error during application loading, we delete it if we are running in single app mode.
						if (RuntimeBase.Base.SingleAppMode)
						{
							Log.InfoWithCategory("Data", "App cannot load. Delete it");
							AppData.Services.IApplicationService.DeleteApplication(this.Processing);
						}
						
						Log.Error(e);
						Log.Warning("Invalid data in appdata: Full reget!");
						dsCurrentStructure = null;
						stats.Add($"Error:{e}");

						if (RuntimeBase.Base.SingleAppMode)
						{
							AppData.MitaDex.DreamApp = null;
							RuntimeBase.StartApplication(RuntimeBase.Base.Configuration["drawing"], false, false);
							// In single app mode a broken app is deleted and restarted, so this
							// update stops here and returns the stats as its log.
							return stats;
						}
					}

					// Zeroing the targets makes both checks below take the full-fetch path, since
					// no local structure is left to merge into.
					if (dsCurrentStructure == null)
					{
						//Basically reset check and ensure full fetch
						app.ContentModifiedNew = 0;
						app.StructureModifiedNew = 0;
					}
				}
				else
				{
					stats.Add("new app");

					app = new ApplicationInfo()
					{
						DrawingNo = drawingNumber,
						ApplicationUser = Guid.Empty.ToString(),
						Version = 0,

						StructureModified = 0,
						ContentModified = 0,

						ContentModifiedNew = 0,
						StructureModifiedNew = 0,
					};

					UpdateApplicationInfo(app);
					serverTimestamps[0] = app.StructureModifiedNew;
					serverTimestamps[1] = app.ContentModifiedNew;
					// A new app starts with both targets at 0 so the content and structure checks
					// below force a full fetch, while the server values stay in serverTimestamps.
					app.ContentModifiedNew = app.StructureModifiedNew = 0;

					progressCallback(35, "");
				}

				//Get the structure
				stats.Add(string.Format("prepare({0})", SharedUtil.DurationSince(timer)));

				//If one of the server timestamps is 0, we are not done yet. Somehow we did not receive a new structure timestamp, so we cannot update the structure
				if (serverTimestamps[0] == 0 || serverTimestamps[1] == 0)
				{
					Log.InfoWithCategory("Data", "Application did not get target timestamps? Try to continue...");
				}


				//Check for modifications in content, call a separate thread for it
				bool fullContent = app.ContentModifiedNew == 0;
				// Captured before the content task starts, because the task reads it later; it is
				// true only when the stored structure already matches the server, so the content
				// task itself saves the app info.
				bool justContent = app.StructureModified == serverTimestamps[0];
				if (app.ContentModifiedNew == 0 || app.ContentModified != app.ContentModifiedNew)
				{
					stats.Add("content");
					if (app.ContentModifiedNew == 0)
					{
						Log.Trace("Content modified: full reget");
					}
					else
					{										
						Log.Trace("Content modified: '{0}' --> '{1}'", app.ContentModified, app.ContentModifiedNew);
					}

					// Runs content on a separate task while structure is fetched below; it writes
					// updateLog, contentChanges and app concurrently with this method, so the main
					// flow must not rely on them until the task is awaited. Its updateLog entries
					// and saves are made under a lock on updateLog.
					contentTask = Task.Factory.StartNew((object startparams) =>
					{
						DateTime start2 = DateTime.UtcNow;

						object[] p = startparams as object[];
						ApplicationInfo application = p[0] as ApplicationInfo;
						ulong clientTimestampContent = (ulong)p[1];

						Log.InfoWithCategory("Data", $"Update content for {application.DrawingNo}@{application.ContentModified} since: {clientTimestampContent}");

						try
						{
							ulong dataTimestampContent = 0;
							using (DataSet dsContentUpdates = Client.GetApplicationContentUpdates(application.DrawingNo, clientTimestampContent))
							{
								Log.TraceWithCategory("LiveView,Data", "Content({0},{1:X6}): {2}", application.DrawingNo, clientTimestampContent % 0x1000000, MitaDex.DBHelper.Describe(dsContentUpdates));
								
								if (dsContentUpdates == null)
								{
									Log.InfoWithCategory("LiveView,Data", "Content update signalled, but got no data.");
									return;
								}

								if (clientTimestampContent == 0)
								{
									Log.TraceWithCategory("LiveView,Data", "content: full. just extract files");
									DBHelper.CleanupDataSet(dsContentUpdates);
									ServiceLocator.Default.Resolve<IApplicationDeploymentService>().ExtractCmsContent(dsContentUpdates, application);
									contentChanges = 1;
								}
								else
								{
									Log.TraceWithCategory("LiveView,Data", "content: delta since {0}", clientTimestampContent);
									contentChanges = MergeContent(dsContentUpdates, application);
								}
								
								dataTimestampContent = Global.DBULong(Global.FirstField(dsContentUpdates, "Application", "TimestampContent"));
							}

							//Verify that the servertimestamp is equal to the data timestamp
							if (dataTimestampContent != serverTimestamps[1])
							{
								Log.TraceWithCategory("data", $"Expected content {serverTimestamps[1]}, got: {dataTimestampContent}");							
							}

							//Verify if we need to save the changes
							// updateLog, justContent and the app list are shared with the calling thread, so
							// they are used under a lock on updateLog.
							lock (updateLog)
							{
								if (clientTimestampContent == 0 || clientTimestampContent != application.ContentModifiedNew)
								{
									updateLog.Add(string.Format("{0:D} changed in content", contentChanges));

									application.ContentModified = app.ContentModified = serverTimestamps[1];
									application.ContentModifiedNew = app.ContentModifiedNew = serverTimestamps[1];

									Log.TraceWithCategory("Data", $"App[{application.DrawingNo}] updated content from {clientTimestampContent} to {application.ContentModified} with {contentChanges} changes");
								
									if (justContent)
									{
										applicationService.InstalledApplications[drawingNumber] = application;
										applicationService.SaveApplications();
										Log.TraceWithCategory("LiveView,Data", "appinfo saved in applist by content.");

										DataSet app_data = AppData.MitaDex.ReadEncryptedDataSet(MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, application);
										if (app_data != null && application.ContentModified > Global.DBULong(Global.FirstField(app_data, "Application", "TimestampContent")))
										{
											app_data.Tables["Application"].Rows[0]["TimestampContent"] = application.ContentModified;
											AppData.MitaDex.SaveEncryptedDataSet(app_data, MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, app);
											app_data.Dispose();
											Log.TraceWithCategory("LiveView,Data", "app timestamps updated in appdata by content.");
										}
									}

								}
							}
						}
						catch (Exception e)
						{
							Log.Info("Got error during content update task");
							Log.Error(e);
						}
						finally
						{
							Log.InfoWithCategory("LiveView,Data", "Content task for c:{2} finished after {0} (started:{1:HH:mm:ss.fff}).", SharedUtil.DurationSince(start2), start2, clientTimestampContent);
						}
					}, new object[] { app, fullContent ? 0 : app.ContentModified });
				}

				progressCallback(75, "");

				//Is there something to get? Get the structure
				if (app.StructureModifiedNew == 0 || app.StructureModified != app.StructureModifiedNew)
				{
					ulong structureCheck = app.StructureModified;

					if (app.StructureModifiedNew == 0)
					{
						Log.Trace("Structure modified: full reget");
						structureCheck = 0;
					}
					else
					{						
						Log.Trace("Structure modified: '{0}' --> '{1}'", app.StructureModified, app.StructureModifiedNew);
					}

					dsStructureUpdates = Client.GetApplicationStructureUpdates(app.DrawingNo, structureCheck);
					Log.TraceWithCategory("LiveView,Data", "Struc({0},{1:X6}): {2}", app.DrawingNo, structureCheck, DBHelper.Describe(dsStructureUpdates));

					if (dsStructureUpdates == null)
					{
						Log.Info("Could not get new structure updates. Abort.");

						// A missing structure for an app that has never had one cannot continue
						// and is thrown; an installed app keeps its old structure and returns.
						if (app.StructureModified == 0)
						{
							lock (updateLog)
							{
								updateLog.Add("---> Er is een onverwachte fout opgetreden.");
							}
							throw new ApplicationException("Error while obtaining the structure updates, we will abort the update process");
						}

						return updateLog;
					}

					//Bugfix: If TimestampContent equals 0, then missing child rows might be created.
					if (Global.DBInt(Global.FirstField(dsStructureUpdates, "Application", "TimestampContent")) != 0)
					{
						dsStructureUpdates.Tables["Application"].Rows[0]["TimestampContent"] = serverTimestamps[1];
					}

					// Get the application table
					DataTable dtFromServer = dsStructureUpdates.Tables["Application"];
					
					// CLEANUP DATASET ::                                                                                                       
					if (app.StructureModifiedNew == 0)
					{
						//bugfix: When doing a full fetch, always make sure the application tables only contains one drawing
						DBHelper.CleanupDataSet(dsStructureUpdates, "Application");
					}

					// Do a basic data integrity check
					lock (updateLog)
					{
						ValidateApplicationState(updateLog, dtFromServer);
					}

					// Variables for storing structureupdate state
					ulong timestamps = Global.DBULong(Global.FirstField(dtFromServer, "TimestampStructure", "Timestamp"));
                    
                    if (serverTimestamps[0] != timestamps)
                    {
                        Log.InfoWithCategory("Data", $"Structure expected:{serverTimestamps[0]}, got:{timestamps}");
                    }

					// Only raises the target, so a lower timestamp from the data never moves it
					// backwards.
					if (timestamps > app.StructureModifiedNew)
					{
						app.StructureModifiedNew = timestamps;
					}

					progressCallback(80, "");
					
					//----------------------------------
					// Preprocess the update
					//----------------------------------
                    
					if (dsCurrentStructure == null)
					{
						dsCurrentStructure = dsStructureUpdates;
						structureChanges++;
					}
					else
					{
						structureChanges = MergeDataSet(dsCurrentStructure, dsStructureUpdates);
					}

					progressCallback(90, "");
					
					// Uses the server value from the start of the update, not the timestamp read
					// from the data; a difference is only logged.
					app.StructureModified = app.StructureModifiedNew = serverTimestamps[0];
					// A full fetch reuses dsStructureUpdates as the current structure, so it must
					// not be disposed in that case.
					if (dsCurrentStructure != dsStructureUpdates) dsStructureUpdates.Dispose();
				}
				else
				{
					Log.InfoWithCategory("Data", "No structure update required");
					progressCallback(80, "");
				}

				//---------------------------------------------
				//Now update the current application and save
				//---------------------------------------------

				if (structureChanges > 0 | justContent)
				{
					// The content task adds to updateLog, reads justContent and saves the app list
					// and app data on its own thread, so this step holds the same lock.
					lock (updateLog)
					{
						// Cleared here so a content task still running does not also save the app list
						// and app data; this path saves them itself below.
						justContent = false;
						timer = DateTime.UtcNow;
						updateLog.Add(string.Format("{0:D} structure update.", structureChanges));

						//Update the content timestamp in the structure to ensure server is not spammed with required updates.
						app.ContentModifiedNew = app.ContentModified = serverTimestamps[1];
						if (app.ContentModified > Global.DBULong(Global.FirstField(dsCurrentStructure, "Application", "TimestampContent")))
						{
							dsCurrentStructure.Tables["Application"].Rows[0]["TimestampContent"] = app.ContentModified;
						}

						//Import translations
						if (dsCurrentStructure.Tables.Contains("Translations"))
						{
							Log.InfoWithCategory("Locale, data", "Importing translations from structureupdate");
							FileManager.PerformOperation(() =>
							   {
								   // Disposing the table and removing it from the set keeps
								   // translations out of the saved app data; they live in their own
								   // encrypted file.
								   using (var dtTranslations = dsCurrentStructure.Tables["Translations"])
								   {
									   int changes = dtTranslations.Rows.Count;

									   //if we dont have current translation, just insert the new data.
									   var fileTranslation = MitaDexManager.TRANSLATION_DATA;
									   if (!FileManager.BlobExists(app, fileTranslation))
									   {
										   AppData.MitaDex.SaveEncryptedDataTable(dtTranslations, fileTranslation, Session.Current.CurrentCrypto, app);
									   }
									   else  //otherwise merege translation!
									   {
										   using (var ms = new System.IO.MemoryStream())
										   {
											   using (var dt = new DataTable("Translations"))
											   {
												   FileManager.LoadEncryptedBlob(app, fileTranslation, Session.Current.CurrentCrypto, ms);
												   DataStreamConverter.StreamToDataTable(ms, dt);

												   // The existing file is rewritten only when the merge
												   // changed rows.
												   changes = dt.MergeTable(dtTranslations);
												   if (changes > 0)
												   {
													   AppData.MitaDex.SaveEncryptedDataTable(dt, fileTranslation, Session.Current.CurrentCrypto, app);
												   }
											   }
										   }
									   }

									   dsCurrentStructure.Tables.Remove(dtTranslations);
									   ListExtenstions.Add(stats, "trans({0})", changes);
								   }
							   });
						}

						AppData.MitaDex.SaveEncryptedDataSet(dsCurrentStructure, MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, app);

						//Save to local cache
						applicationService.InstalledApplications[drawingNumber] = app;
						applicationService.SaveApplications();
			            Log.TraceWithCategory("LiveView,Data", "appinfo saved in applist by structure.");
					}

					//Load the application from the datastream
					if (structureChanges > 0)
					{
                        // Reloads only when a different app is loaded at present.
                        if (AppData.MitaDex.DreamApp != null && !AppData.MitaDex.DreamApp.DrawingNo.Equals(app.DrawingNo, StringComparison.OrdinalIgnoreCase))
				        {
                            Log.InfoWithCategory("Data", "Loading the app");
				            applicationService.LoadApplication(dsCurrentStructure, app, out app, progressCallback);
				        }

                        //Marker app - create a marker for this update
                        if (RuntimeBase.Base.SingleAppMode)
                        {
                            if (!string.IsNullOrEmpty(RuntimeBase.Base.MarkerFile))
                            {
                                if (!FileManager.BlobExists(null, RuntimeBase.Base.MarkerFile))
                                {
                                    FileManager.SaveBlob(null, RuntimeBase.Base.MarkerFile, (path) =>
                                    {
                                        File.CreateText(path).Close();
                                    });
                                }
                            }
                        }


					    ListExtenstions.Add(stats, "struc({0},{1})", SharedUtil.DurationSince(timer), structureChanges);
					}
				}

				//If we dont want to wait for the content, we exit here, update will occur in the background
				progressCallback(95, "");

				//Wait for the content update to complete if required.
				if (forceFullUpdate && contentTask != null)
				{
					Log.InfoWithCategory("Data", "Waiting for content to complete");
					Task.WaitAll(contentTask);
				}
			}
			catch (ThreadAbortException)
			{
				ListExtenstions.Add(stats, "** aborted after {0} **", SharedUtil.DurationSince(start));
			}
			catch (Exception e)
			{
				Log.Error(e);
			}
			finally
			{
				// Detaches the callback so later client progress does not reach this caller, then
				// always reports 100 and frees Processing even on error or abort.
				Client.Progress -= progressCallback;
				progressCallback(100, "");
				Processing = string.Empty;
				Log.Info("Update check [{0}] {1} {2}{3} {4}", SharedUtil.DurationSince(start), drawingNumber.OrWhenNullOrEmpty("(None)"), updateLog.Count < 1 ? "(no change)" : "(updated)", forceFullUpdate ? "(forced)" : string.Empty, string.Join(",", stats));

				if (app != null)
				{
					// A zero target means the server gave none, so no conflict is logged for it.
					if (serverTimestamps[0] != 0 && serverTimestamps[0] != app.StructureModified)
					{
						Log.Info("Update conflict: server said structure was {0}, but ended up with {1}", serverTimestamps[0], app.StructureModified);
					}

					if (serverTimestamps[1] != 0 && serverTimestamps[1] != app.ContentModified)
					{
						Log.Info("Update conflict: server said content was {0}, but ended up with {1}", serverTimestamps[1], app.ContentModified);
					}
				}
			}

			// -------------------------------------------
			// The application update finished here.
			// -------------------------------------------

			return updateLog;
		}

		/// <summary>
		/// Merge content updates into the application
		/// </summary>
		/// <param name="dsContentUpdates">The ds content updates.</param>
		/// <param name="app">The app.</param>
		/// <returns>The number of changes affected by this merge.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// dsContentUpdates;DataSet cannot be null
		/// or
		/// app;Application cannot be null
		/// </exception>
		/// <exception cref="System.ApplicationException">Invalid guid in tablename</exception>
		/// <exception cref="System.ApplicationException">Failed to open file: '{0}'</exception>
		public int MergeContent(DataSet dsContentUpdates, ApplicationInfo app)
		{
			if (dsContentUpdates == null) throw new ArgumentNullException("dsContentUpdates", "DataSet cannot be null");
			if (app == null) throw new ArgumentNullException("app", "Application cannot be null");
			int changes = 0;
			int changesinTable = 0;

			try
			{
				if (dsContentUpdates.Tables.Contains("Translations"))
				{
					// A failure in the translation merge is only logged, so content tables are
					// still merged.
					var translations = dsContentUpdates.Tables["Translations"];
					if (translations != null)
					{
						string translationFile = MitaDexManager.TRANSLATION_DATA;
						if (FileManager.BlobExists(app, translationFile))
						{
							var cur = AppData.MitaDex.ReadEncryptedDataTable(translationFile, Session.Current.CurrentCrypto, app);
							if (cur != null)
							{
								int c = cur.MergeTable(translations, new[] { "Id", "Key" });
								if (c > 0)
								{
									changes += c;
									AppData.MitaDex.SaveEncryptedDataTable(cur, translationFile, Session.Current.CurrentCrypto, app);
								}
							}
						}
						else
						{
							changes++;
							AppData.MitaDex.SaveEncryptedDataTable(translations, translationFile, Session.Current.CurrentCrypto, app);
						}
					}
				}
			}
			catch (Exception e)
			{
				Log.Debug("Failed to merge translations... '{0}'", e);
			}

			//Get the content data tables
			var contentTables = dsContentUpdates.Tables.Cast<DataTable>().Where(table => table.TableName.ToLowerInvariant().StartsWith("cmscontent_"));

			//Compare and merge datasets
			foreach (var contenttable in contentTables)
			{
				Guid listid;
				changesinTable = 0;
				DataTable output = null;

				// Table names must be "CmsContent_" followed by a GUID; the filter is
				// case-insensitive while the prefix length is the same, so Substring still works.
				if (!Guid.TryParse(contenttable.TableName.Substring("CmsContent_".Length), out listid))
				{ throw new ApplicationException("Invalid guid in tablename"); }

				CMSList cmslist;
				// CmsData is locked because this runs on the content task while the app may be
				// used elsewhere.
				lock (app.CmsData)
					cmslist = app.CmsData.FirstOrDefault(kvp => kvp.Key.Equals(listid)).Value;

				if (cmslist == null)
				{ Log.Warning("CMSListContent table '{0}' does not belong to the current application '{1}' but might be available once the update has been processed.", contenttable.TableName, app.DrawingNo); }

				string filepath = string.Format("{0}.dat", contenttable.TableName);
				if (FileManager.BlobExists(app, filepath))
				{
					//Load any current file
					try
					{
						output = AppData.MitaDex.ReadEncryptedDataTable(filepath, Session.Current.CurrentCrypto, app);
					}
					catch (Exception exc)
					{
						Log.Error(exc);
						FileManager.LoadBlob(app, filepath, (path) =>
						{
							// Fallback read without decryption into output, which is still null
							// here; if it stays null the method throws below.
							DataStreamConverter.StreamToDataTable(File.OpenRead(path), output);
						});
					}

					//Merge changes
					if (output != null)
					{
						changesinTable += output.MergeTable(contenttable);
					}
					else
					{
						throw new ApplicationException(string.Format("Failed to open file: '{0}'", filepath));
					}
				}
				else
				{
					// With no local file the whole incoming table is saved as-is and counted as
					// one change.
					output = contenttable;
					changesinTable++;
				}

				//write output
				if (changesinTable > 0)
				{
					AppData.MitaDex.SaveEncryptedDataTable(output, filepath, Session.Current.CurrentCrypto, app);

					if (cmslist != null)
						cmslist.IsLoaded = false;

					changes += changesinTable;
				}
			}

			//Process data individually
			if (ServiceLocator.Default.Resolve<IApplicationDeploymentService>().ExtractDataProviderData(dsContentUpdates, app))
			{
				changes++;
			}

			return changes;
		}

		/// <summary>
		/// Merge dataset b to dataset a. When changes occur, the changes are written to the specified file
		/// </summary>
		/// <param name="dsSource">Destination</param>
		/// <param name="dsUpdates">Source</param>
		/// <returns>number of changes</returns>
		public int MergeDataSet(DataSet dsSource, DataSet dsUpdates)
		{
			int changes = 0;
			var missing = new List<string>();

			foreach (DataTable dtNew in dsUpdates.Tables)
			{
				// Tables without an Id column are skipped because merging matches rows by Id.
				if (!dtNew.Columns.Contains("Id"))
				{
					Log.Warning("Table '{0}' does not contain a primary key named id", dtNew.TableName);
					continue;
				}

				//Try to import table, but only if it has at least a single row
				if (dsSource.Tables.Contains(dtNew.TableName) && dtNew.Rows.Count > 0)
				{
					//Try to get the source 
					int changesForTable = 0;
					changesForTable = dsSource.Tables[dtNew.TableName].MergeTable(dtNew);

					if (changesForTable > 0)
					{
						Log.Trace("{0:D} changes in {1}.", changesForTable, dtNew);
					}

					changes += changesForTable;
				}
				//Not contained, table does not exist
				else if (!dsSource.Tables.Contains(dtNew.TableName))
				{
					missing.Add(dtNew.TableName);
					// A new table counts as one change however many rows it has; it is moved after
					// the loop so dsUpdates.Tables is not changed during enumeration.
					changes++;
				}
			}

			//We checked all changes, now we are going to add tables to the source dataset, that is above the newly fetched structure
			//This statement does not update the client, plz check for the snapshot loading code, that will refresh the client once the changes are missing
			foreach (string tablename in missing)
			{
				Log.Trace("Moving table '{0}' to the structure dataset.", tablename);
				DBHelper.MoveDataTable(tablename, dsUpdates, dsSource, false);
			}

			return changes;
		}

		/// <summary>
		/// Deprecated, but updates the TimestampStructure
		/// </summary>
		/// <param name="app">The application.</param>
		/// <returns>Changes have been found...</returns>
		public bool UpdateApplicationInfo(ApplicationInfo app)
		{
			bool ret = false;
			try
			{
				using (var dsModifieds = Client.GetModifieds(app.DrawingNo))
				{
					if (dsModifieds != null)
					{
						ulong structureModified = Global.DBULong(Global.FirstField(dsModifieds, "Modifieds", "StructureModified"));
						ulong contentModified = Global.DBULong(Global.FirstField(dsModifieds, "Modifieds", "ContentModified"));

						// True when either server timestamp differs from the stored one, e.g.
						// stored s:5 c:7 and server s:5 c:9 gives true.
						ret = (structureModified != app.StructureModified || contentModified != app.ContentModified);
						if(ret) Log.InfoWithCategory("liveview,data", "App modified: {0} {1}", structureModified != app.StructureModified ? $"s:{app.StructureModified} -> {structureModified}" : "", contentModified != app.ContentModified ? $"c:{app.ContentModified} -> {contentModified}" : "");

						// The "New" values are set even when nothing changed, so callers can
						// compare them with the stored ones.
						app.StructureModifiedNew = structureModified;
						app.ContentModifiedNew = contentModified;
					}
					else
					{
						Log.Warning("Unable to retrieve timestamps for '" + app.DrawingNo + "'");
					}
				}

			}
			catch (ThreadAbortException) { }
			catch (Exception exc)
			{ Log.Error(exc); }

			// Errors and a missing result both give false, the same as "no change".
			return ret;
		}
	}
}
