/*
 * Applies application updates in two stages. GetUpdate downloads an update blob in the background
 * into the application's cache. ProcessUpdate later decrypts that blob into a DataSet and reads
 * the first row of its Version table. If a runtime update is still required, it hands off to
 * RuntimeBase.DownloadNewVersion and stops; otherwise it copies URLs, flags and status from the
 * version info, then either stores the data whole (when DeploymentId is empty) or merges it
 * through SynchApp. Once the try block is entered, the blob is deleted and a restart is started or
 * flagged when status or data changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using Foundation;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using MitaDex;

namespace Pelvedor.Services
{
	/// <summary>
	/// The application deployment service can process update streams for 
	/// applications. The resulting update may include a new version of the
	/// RUNTIME. In that case we will need the restart the application entirely.
	/// </summary>
	/// <remarks>
	/// How broad should the caller hook this up? 
	/// DownloadManager
	///		--> ApplicationService --> InstalledApplications(many)
	/// Explicitly call the get update from on Application 
	/// 
	/// </remarks>
	[Preserve (AllMembers = true)]
	[IoC.ServiceRegistration (typeof (IApplicationDeploymentService), RegistrationType.Singleton)]
	partial class ApplicationDeploymentService : IApplicationDeploymentService
	{
		#region Constructor.
		/// <summary>
		/// Both dependencies pass through Arg.NotNull before being stored, because ProcessUpdate
		/// and SynchApp call them without further checks.
		/// </summary>
		public ApplicationDeploymentService (IApplicationService applicationService, IApplicationUpdateService applicationUpdateService)
		{	
			Arg.NotNull ("applicationService", applicationService);
			Arg.NotNull ("applicationUpdateService", applicationUpdateService);

			this.applicationService = applicationService;
			this.applicationUpdateService = applicationUpdateService;
		}
		#endregion Constructor.

		/// <summary>
		/// this call require the Runtime to be running with a configuration worthy of an update.
		/// if the update contains a runtimeversion tag we'll be extracting the update so we can
		/// shut down the application in a controlled manner.
		/// </summary>
		public void ProcessUpdate (ApplicationInfo application, out AMDeploymentInfo deploymentInformation)
		{
			Arg.NotNull ("application", application);

			// Used only for the elapsed time written to the log after a successful content update.
			var watchStart = DateTime.UtcNow;
			// Both flags are read in the finally block; forceRestart makes the application restart
			// even when it is the DreamApp, which otherwise is only flagged with UpdateAvailable.
			bool restartRequired = false;
			bool forceRestart = false;

			// Without a saved update blob nothing is decrypted, deleted or restarted, and the
			// caller gets null deployment information.
			if (!FileManager.BlobExists (application, MitaDexManager.APP_UPDATE)) {
				Log.Info ("Process update called but there is no update available for application '{0}'.", application.DrawingNo);
				deploymentInformation = null;
				return;
			}

			var updateUrl = new Uri (AppData.MitaDex.UpdateUrl);
			// In the Development environment the URL is replaced by a fixed development host, so
			// the key derived below always matches that host; the log line appears only when the
			// configured host differed.
			if (AppData.Environment == AMEnvironment.Development) {
				if (updateUrl.Scheme + "://" + updateUrl.Authority != "http://usage.dev.vendor.example") {
					Log.Info ("!!!Forcing crypto key to DEV for updates!!!");
				}
				updateUrl = new Uri ("http://usage.dev.vendor.example/updates");
			}
			// The key is built from scheme and authority only, so two update URLs on the same host
			// and scheme but with different paths give the same key. It is stored in the crypto
			// field before the blob is read.
			crypto = new CoffeeEncryption ("<UPDATE_KEY_PREFIX>" + updateUrl.Scheme + "://" + updateUrl.Authority);

			try {
				using (DataSet update = new DataSet ()) {
					using (MemoryStream memUpdate = new MemoryStream ()) {
						FileManager.LoadEncryptedBlob (application, MitaDexManager.APP_UPDATE, crypto, memUpdate);
						// Rewinding is needed because ExtractUpdateDataSet may parse memUpdate
						// directly from its current position.
						memUpdate.Position = 0;
						ExtractUpdateDataSet (update, memUpdate);

						AMDeploymentInfo versioninfo = null;

						if (update.Tables.Contains ("Version")) {
							// Only the first row of the Version table is used; extra rows are
							// ignored.
							versioninfo = DBHelper.ConvertTo<AMDeploymentInfo> (update.Tables ["Version"], "ExtraFields").FirstOrDefault ();

							// A false PushMessageEnabled falls back to the PushmessagesEnabled
							// column, so either spelling can switch push messages on.
							if (versioninfo != null && !versioninfo.PushMessageEnabled) {
								versioninfo.PushMessageEnabled = Global.DBBool (Global.FirstField (update.Tables ["Version"], "PushmessagesEnabled"));
							}

						}
						deploymentInformation = versioninfo;

						// With no Version table or no rows the update is skipped, but the finally
						// block still deletes the blob, so it is not processed again.
						if (versioninfo == null) {
							Log.Critical ("Update '{0:n}' does not contain valid version info. The update will be ignored.", application.DeploymentId);
							return;
						}

						// A missing column means enabled: a Version table without an IsLogsEnabled
						// column gives IsLogsEnabled true, while a present column keeps its value.
						versioninfo.IsLogsEnabled |= !update.Tables ["Version"].Columns.Contains ("IsLogsEnabled");
						versioninfo.IsAnalyticsEnabled |= !update.Tables ["Version"].Columns.Contains ("IsAnalyticsEnabled");

						// A change of status code always forces a restart, including for the
						// DreamApp.
						if (CheckApplicationStatus (application, versioninfo)) {
							restartRequired = true;
							forceRestart = true;
						}

						SystemInfo.SaveSetting ("updateinterval", versioninfo.UpdateCheckInterval);
						// This can only clear UpdateRuntimeRequired, never set it, so a runtime
						// that is already new enough falls through to the content update.
						CheckRuntimeVersionInfo (versioninfo);

						if (versioninfo.UpdateRuntimeRequired) {
							var url = GetUpdateUrl (versioninfo);
							if (string.IsNullOrEmpty (url)) {
								Log.Critical ("A binary update is required but the application does not have a valid update URL! We will skip this update as we don't know what will happen if we continue without the binary update.");
								// Returning here keeps any restart flags set by the status check,
								// so the finally block may still restart the application.
								return;
							}

							// After a runtime download starts, the flags are cleared so the
							// finally block does not restart. DeploymentId is not advanced and
							// SaveApplications is not called.
							RuntimeBase.DownloadNewVersion (url);
							application.UpdateAvailable = false;
							restartRequired = false;
							forceRestart = false;
							return;
						}

						// All below are executed for a content update
						UpdatePushNotificationStatus (versioninfo, application);
						// Each of these compares the cleaned incoming URL case-insensitively with
						// the stored one and persists it only when it differs.
						UpdateUpdateUrl (versioninfo);
						UpdateImageUrl (versioninfo);
						UpdateUsageUrl (versioninfo);

						//There was a full update, we need to fully restart the application
						if (application.DeploymentId == Guid.Empty) {
							Log.Warning ("Full update received in runtime!");

							// CmsContent tables are written to their own files and removed from
							// the set first, so APP_DATA holds only the remaining tables.
							ExtractCmsContent (update, application);

							SaveEncryptedDataSet (update, MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, application);

							if (AppData.MitaDex.DreamApp != null && !AppData.MitaDex.DreamApp.DrawingNo.Equals (application.DrawingNo, StringComparison.OrdinalIgnoreCase)) {
								// LoadApplication runs only when a DreamApp exists and has a
								// different drawing number from the one being updated.
								applicationService.LoadApplication (update, application, out application, MitaDexManager.NullProgress);
							}

							// If we are starting in single app mode we need to inform the runtime
							// that the application has started once. We do this by saving a
							// marker file
							if (RuntimeBase.Base.SingleAppMode == true) {
								// The marker is an empty file created once; an existing marker or
								// an empty MarkerFile name skips it.
								if (!string.IsNullOrEmpty (RuntimeBase.Base.MarkerFile) && !FileManager.BlobExists (null, RuntimeBase.Base.MarkerFile)) {
									FileManager.SaveBlob (null, RuntimeBase.Base.MarkerFile, (path) => {
										File.CreateText (path).Close ();
									}, false);
								}
							}

							restartRequired = true;

						} else {
							// SynchApp returns null when nothing was merged or replaced, so an
							// update that changes nothing does not restart.
							restartRequired = SynchApp (update, application) != null;
						}

						UpdateLoggingEnabled (application, versioninfo);
						UpdateAnalyticsEnabled (application, versioninfo);
						// DeploymentId is advanced only after the data is applied; GetUpdate puts
						// it into the next download URL.
						application.DeploymentId = versioninfo.Latest;
						application.LatestDeploymentDate = versioninfo.LatestDeploymentDate;
						// The modified application replaces the entry for its drawing number
						// before the list is persisted.
						applicationService.InstalledApplications [application.DrawingNo] = application;
						Log.Info ("Processing update '{0}' for {1}({2}) took {3}", application.DeploymentId,
												  application.DrawingNo, application.Name, SharedUtil.DurationSince (watchStart));

						applicationService.SaveApplications ();
					}
				}
			} catch (Exception ex) {
				// Any failure clears the deployment information, while restart flags keep whatever
				// was set before the exception.
				deploymentInformation = null;
				Log.Error ("Update available but an error occured while processing the update. '{0}'", ex);
			} finally {
				// The blob is deleted even after a failure, so a broken update is not reprocessed
				// from the same file.
				FileManager.DeleteBlob (application, MitaDexManager.APP_UPDATE);

				if (restartRequired || forceRestart) {
					// A same-drawing DreamApp with no forced restart is only marked
					// UpdateAvailable; every other case starts the application again.
					if (AppData.MitaDex.DreamApp != null && AppData.MitaDex.DreamApp.DrawingNo.Equals (application.DrawingNo, StringComparison.OrdinalIgnoreCase) && !forceRestart) {
						AppData.MitaDex.DreamApp.UpdateAvailable = true;
					} else {
						RuntimeBase.StartApplication (application, false, false);
					}
				}
			}
		}
		/// <summary>
		/// Through ref, resets UpdateAvailable and both restart flags, the same reset ProcessUpdate
		/// performs inline after starting a runtime download.
		/// </summary>
		private void HandleRequiredRuntimeUpdate (ApplicationInfo application, ref bool restartRequired, ref bool forceRestart)
		{
			application.UpdateAvailable = false;
			restartRequired = false;
			forceRestart = false;
		}

		/// <summary>
		/// Returns the DataSet that was saved as APP_DATA, or null when the update carries no data
		/// tables or nothing changed.
		/// </summary>
		private DataSet SynchApp (DataSet update, ApplicationInfo application)
		{
			Arg.NotNull ("update", update);
			Arg.NotNull ("application", application);

			Log.TraceWithCategory ("LiveView", "Update: {0}", DBHelper.Describe (update));
			bool fullUpdate = Global.DBBool (Global.FirstField (update, "Version", "IsFullUpdate"));

			// Metadata tables are excluded from the check; an update with only AppLikes, Info and
			// Version returns null.
			var updatelist = update.Tables.Cast<DataTable> ().Select (table => table.TableName).ToList ();
			updatelist.Remove ("AppLikes");
			updatelist.Remove ("Info");
			updatelist.Remove ("Version");

			//Remove the version since we want to do a real update
			if (updatelist.Count < 1) {
				return null;
			}

			// A full update discards existing data instead of merging it.
			if (fullUpdate) {
				Log.Info ("Full update forced (deleting data).");

				FileManager.DeleteBlob (application, MitaDexManager.APP_DATA);

				if (Global.DBBool (Global.FirstField ((update), "Version", "ClearAllUserData"))) {
					// With ClearAllUserData every .dat file goes; otherwise the extra arguments
					// name files spared from the deletion.
					FileManager.DeleteBlob (application, "*.dat");
				} else {
					FileManager.DeleteBlob (application, "*.dat", "settings.dat", "CmsContent_3c9359edc2c84da0bb5be75e457963ad.dat");
				}
				ExtractCmsContent (update, application);

				//We are done.. why extract the data provider data
				updatelist.RemoveAll (name => name.StartsWith ("CmsContent_", StringComparison.OrdinalIgnoreCase));

				// The update itself, minus its CmsContent tables, becomes the new APP_DATA.
				SaveEncryptedDataSet (update, MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, application);

				return update;

			}


			//
			// Partial update
			//

			int resultTableCount = 0;
			var result = new DataSet ();

			try {
				result = ReadEncryptedDataSet (MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, application);
			} catch (SecurityException) {
				// An encrypted read that fails with SecurityException falls back to reading the
				// same blob as plain data into result.
				Log.Warning ("Failed to read CMSList from file using encryption, lets try again without encryption...");
				FileManager.LoadBlob (application, MitaDexManager.APP_DATA, filename => DataStreamConverter.StreamToDataTable (File.OpenRead (filename), result));
			} catch (Exception ex) {
				Log.Error (ex);
				result = null;
			}

			// A generic read failure, or a reader that returns null, leaves result null, which
			// aborts the sync.
			if (result == null) {
				throw new ApplicationException ("Failed to perform sync app");
			}

			// DataProviderData is removed from the update here, before merging, so it is stored
			// per service rather than merged into APP_DATA.
			if (ExtractDataProviderData (update, application)) {
				resultTableCount++;
			}

			// CmsContent and Translations tables are moved into dsData so MergeDataSet sees only
			// the other tables and MergeContent handles these.
			var tables = new List<String> (update.Tables.Cast<DataTable> ().Where (table => table.TableName.StartsWith ("cmscontent_", StringComparison.OrdinalIgnoreCase) || table.TableName.Equals ("Translations", StringComparison.OrdinalIgnoreCase)).Select (table => table.TableName));

			using (DataSet dsData = new DataSet ()) {
				foreach (var t in tables) {
					DBHelper.MoveDataTable (t, update, dsData, false);
				}

				// Each service returns a count added to resultTableCount; only a positive total
				// saves and returns the merged set.
				resultTableCount += applicationUpdateService.MergeDataSet (result, update);
				resultTableCount += applicationUpdateService.MergeContent (dsData, application);
			}

			if (resultTableCount > 0) {
				SaveEncryptedDataSet (result, MitaDexManager.APP_DATA, Session.Current.CurrentCrypto, application);
				return result;
			}

			return null;
		}
		/// <summary>
		/// Delegates to AppData.MitaDex with the same file name, key and application.
		/// </summary>
		private DataSet ReadEncryptedDataSet (string p, CoffeeEncryption coffeeEncryption, ApplicationInfo application)
		{
			return AppData.MitaDex.ReadEncryptedDataSet (p, coffeeEncryption, application);
		}
		/// <summary>
		/// Logs a description of the set under the LiveView category, then delegates the encrypted
		/// write to AppData.MitaDex.
		/// </summary>
		private void SaveEncryptedDataSet (DataSet dsUpdate, string filename, CoffeeEncryption coffeeEncryption, ApplicationInfo application)
		{
			Log.TraceWithCategory ("LiveView", "Saved: {0}", DBHelper.Describe (dsUpdate));

			AppData.MitaDex.SaveEncryptedDataSet (dsUpdate, filename, coffeeEncryption, application);
		}

		/// <summary>
		/// Case-insensitive comparison means a change only in letter case is neither stored nor
		/// saved to settings.
		/// </summary>
		private void UpdateUsageUrl (AMDeploymentInfo versioninfo)
		{
			if (!Util.CleanUrl (versioninfo.UsageUrl, true).Equals (AppData.MitaDex.UsageUrl, StringComparison.InvariantCultureIgnoreCase)) {
				Log.Trace ("Usage url changed: {0} -> {1}", AppData.MitaDex.UsageUrl, versioninfo.UsageUrl);
				AppData.MitaDex.UsageUrl = Util.CleanUrl (versioninfo.UsageUrl, true);
				SystemInfo.SaveSetting ("system.usage", AppData.MitaDex.UsageUrl);
			}
		}

		private void UpdateImageUrl (AMDeploymentInfo versioninfo)
		{
			if (!Util.CleanUrl (versioninfo.ImageUrl, true).Equals (AppData.MitaDex.ImageUrl, StringComparison.InvariantCultureIgnoreCase)) {
				Log.Trace ("Image url changed: {0} -> {1}", AppData.MitaDex.ImageUrl, versioninfo.ImageUrl);
				AppData.MitaDex.ImageUrl = Util.CleanUrl (versioninfo.ImageUrl, true);
				SystemInfo.SaveSetting ("system.image", AppData.MitaDex.ImageUrl);
			}
		}

		/// <summary>
		/// A changed update URL is saved to settings and used by GetUpdate for the next download.
		/// </summary>
		private void UpdateUpdateUrl (AMDeploymentInfo versioninfo)
		{

			if (!Util.CleanUrl (versioninfo.UpdateUrl, true).Equals (AppData.MitaDex.UpdateUrl, StringComparison.InvariantCultureIgnoreCase)) {
				Log.Warning ("Update url changed: {0} -> {1}", AppData.MitaDex.UpdateUrl, versioninfo.UpdateUrl);
				AppData.MitaDex.UpdateUrl = Util.CleanUrl (versioninfo.UpdateUrl, true);
				SystemInfo.SaveSetting ("system.update", AppData.MitaDex.UpdateUrl);
			}
		}
		/// <summary>
		/// Copies the push message flag onto the application and logs only when it actually
		/// changes.
		/// </summary>
		private void UpdatePushNotificationStatus (AMDeploymentInfo versioninfo, ApplicationInfo application)
		{
			if (application.HasNotification != versioninfo.PushMessageEnabled) {
				Log.Info ("Push notification was {0}.", versioninfo.PushMessageEnabled ? "enabled" : "disabled");
				application.HasNotification = versioninfo.PushMessageEnabled;
			}
		}

		/// <summary>
		/// Copies the analytics flag, including the default of true applied in ProcessUpdate when
		/// its column is absent.
		/// </summary>
		private void UpdateAnalyticsEnabled (ApplicationInfo application, AMDeploymentInfo versioninfo)
		{
			if (application.IsAnalyticsEnabled != versioninfo.IsAnalyticsEnabled) {
				Log.Debug ("Analytics enabled state changed from '{0}' to '{1}'", application.IsAnalyticsEnabled, versioninfo.IsAnalyticsEnabled);
				application.IsAnalyticsEnabled = versioninfo.IsAnalyticsEnabled;
			}
		}

		/// <summary>
		/// Copies the logging flag the same way as UpdateAnalyticsEnabled.
		/// </summary>
		private void UpdateLoggingEnabled (ApplicationInfo application, AMDeploymentInfo versioninfo)
		{
			if (application.IsLoggingEnabled != versioninfo.IsLogsEnabled) {
				Log.Debug ("Logging enabled state changed from '{0}' to '{1}'", application.IsLoggingEnabled, versioninfo.IsLogsEnabled);
				application.IsLoggingEnabled = versioninfo.IsLogsEnabled;
			}

		}

		/// <summary>
		/// A null GooglePlayUrl becomes empty, which ProcessUpdate treats as having no valid binary
		/// update URL.
		/// </summary>
		private string GetUpdateUrl (AMDeploymentInfo versioninfo)
		{
			return versioninfo.GooglePlayUrl ?? string.Empty;
		}

		/// <summary>
		/// Clears UpdateRuntimeRequired only when both versions parse and the required one is not
		/// newer; with required 2.1 and current 2.3 it is cleared. An unparsable value leaves the
		/// flag as delivered.
		/// </summary>
		private void CheckRuntimeVersionInfo (AMDeploymentInfo versioninfo)
		{
			string buildVersion = Application.MainContext.PackageManager.GetPackageInfo (Application.MainContext.PackageName, 0).VersionName;
			Version requiredVersion;
			if (Version.TryParse (versioninfo.RuntimeVersion, out requiredVersion)) {
				Version currVersion;
				if (Version.TryParse (buildVersion, out currVersion)) {
					if (requiredVersion <= currVersion) {
						Log.Trace ("Runtime v{0} is already up to date", currVersion);
						versioninfo.UpdateRuntimeRequired = false;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Checks the version information contained in the update and compares it to
		/// the version we are running. If we are running with an older version whe
		/// should get a new version from the store. If we are running with an older version
		/// than what is required load a new version.
		/// </summary>
		private bool IsStoreUpdateAvailable (AMDeploymentInfo versionInfo, out bool isUpdateRequired)
		{
			// Compares only the leading major.minor part of each version; "4.12.7" becomes 4.12.
			// With current 4.10, available 4.12 and required 4.11, both the result and
			// isUpdateRequired are true.
			Arg.NotNull ("versionInfo", versionInfo);

			var regex = new Regex ("^(?<version>[0-9]{1,3}.[0-9]{1,4})", RegexOptions.Compiled);
			Version available = null;
			Version required = null;
			Version current = null;

			string buildVersion = string.Empty;
			buildVersion = Application.MainContext.PackageManager.GetPackageInfo (Application.MainContext.PackageName, 0).VersionName;

			if (regex.IsMatch (buildVersion)) {
				Version.TryParse (regex.Match (buildVersion).Groups["version"].Value, out current);
			}

			if (regex.IsMatch (versionInfo.AvailableStoreVersion)) {
				Version.TryParse (regex.Match (versionInfo.AvailableStoreVersion).Groups["version"].Value, out available);
			}

			if (regex.IsMatch (versionInfo.RequiredStoreVersion)) {
				Version.TryParse (regex.Match (versionInfo.RequiredStoreVersion).Groups["version"].Value, out required);
			}

			if (current != null && available != null && required != null) {
				isUpdateRequired = required.CompareTo (current) > 0;

				return available.CompareTo (current) > 0;
			}

			// If any of the three versions could not be read, no update is reported.
			isUpdateRequired = false;
			return false;
		}

		/// <summary>
		/// Returns true and stores the new status code only when it differs from the application's
		/// current one.
		/// </summary>
		private bool CheckApplicationStatus (ApplicationInfo application, AMDeploymentInfo versioninfo)
		{
			if (application.StatusCode == versioninfo.ApplicationStatus) {
				return false;
			}

			application.StatusCode = versioninfo.ApplicationStatus;

			Log.Debug ("Application status: {0}", versioninfo.ApplicationStatus);
			return true;
		}

		private void ExtractUpdateDataSet (DataSet dsUpdate, MemoryStream memUpdate)
		{
			//Lets take a look for the magic zip number at the beginning of the stream.
			//if it is there we are dealing with a packaged update.
			var firstbytes = memUpdate.ToArray ();
			// Zip archives start with the bytes 0x50 0x4b, which selects the packaged-deployment
			// path.
			if (firstbytes [0] == 0x50 && firstbytes [1] == 0x4b) {
				//this is a zip file we have to extract the stream

				using (var s = ZipUtils.ExtractDeployment (firstbytes)) {
					DataStreamConverter.StreamToDataTable (s, dsUpdate);
				}
			} else {
				DataStreamConverter.StreamToDataTable (memUpdate, dsUpdate);
			}
		}

		/// <summary>
		/// With no existing translation file the updates are stored as given; otherwise they are
		/// merged into the stored table, which is saved only when the merge reports changes.
		/// </summary>
		private void SaveTranslations (DataTable updates, ApplicationInfo app)
		{

			if (!FileManager.BlobExists (app, MitaDexManager.TRANSLATION_DATA)) {
				AppData.MitaDex.SaveEncryptedDataTable (updates, MitaDexManager.TRANSLATION_DATA, Session.Current.CurrentCrypto, app);
				return;
			}

			using (MemoryStream s = new MemoryStream ()) {
				using (DataTable original = new DataTable ("Translations")) {

					FileManager.LoadEncryptedBlob (app, MitaDexManager.TRANSLATION_DATA, Session.Current.CurrentCrypto, s);
					DataStreamConverter.StreamToDataTable (s, original);

					if (DBHelper.MergeTable (original, updates) > 0) {
						AppData.MitaDex.SaveEncryptedDataTable (original, MitaDexManager.TRANSLATION_DATA, Session.Current.CurrentCrypto, app);
					}
				}
			}
		}

		/// <summary>
		/// Each "CmsContent_<Id>" table is stored encrypted as CmsContent_<Id>.dat (the file
		/// CMSDataService.LoadCMSListFromFile reads) and removed from the set; true when any was.
		/// </summary>
		public bool ExtractCmsContent (DataSet dsData, ApplicationInfo application)
		{
			// Tables are copied to a list first because removing tables while enumerating
			// dsData.Tables would change the collection being read.
			var tables = dsData.Tables.Cast<DataTable> ().Where (t => t.TableName.StartsWith ("CmsContent_", StringComparison.OrdinalIgnoreCase)).ToList ();
			foreach (var table in tables) {
				AppData.MitaDex.SaveEncryptedDataTable (table, table.TableName + ".dat", Session.Current.CurrentCrypto, application);
				dsData.Tables.Remove (table);
			}
			return tables.Count > 0;
		}

		/// <summary>
		/// Each row's Full text is encrypted with the session key and saved as Webservice_{Id}.dat;
		/// for example Id 42 gives Webservice_42.dat. The table is then removed, and the result is
		/// true when it had rows.
		/// </summary>
		public bool ExtractDataProviderData (DataSet dsData, ApplicationInfo application)
		{
			if (dsData.Tables.Contains ("DataProviderData")) {

				var dws = dsData.Tables ["DataProviderData"];
				foreach (DataRow r in dws.Rows) {
					var svc_id = Global.DBString (r ["Id"]);
					var data = Global.DBString (r ["Full"]);

					using (MemoryStream source = new MemoryStream (Encoding.UTF8.GetBytes (data))) {
						using (MemoryStream cipher = new MemoryStream ()) {
							source.Position = 0;
							Session.Current.CurrentCrypto.EncryptStream (source, cipher);
							FileManager.SaveBlob (application, string.Format ("Webservice_{0}.dat", svc_id), cipher.ToArray (), false);
						}
					}
				}
				dsData.Tables.Remove ("DataProviderData");
				return dws.Rows.Count > 0;
			}

			return false;
		}

		public void GetUpdate (ApplicationInfo application, Action afterUpdate)
		{
			//Take the intial 3 seconds of the app to start before beginning the download process
			BootLoader loader = new BootLoader ();

			// BootTime is compared in ticks and converted to milliseconds; within 3000 ms of boot
			// the download is held back by 3 seconds.
			if (((DateTime.UtcNow.Ticks - AppData.BootTime) / TimeSpan.TicksPerMillisecond) < 3000) {
				//dont slow down the app, give some space for the app to start, aprox 3 seconds
				loader.DelayToStart = 3000;
			}
			loader.WaitTimeForCompletion = 0;

			// Without real application info, the id and drawing number are read from the runtime
			// configuration; a missing id becomes Guid.Empty.
			if (application == null || application == ApplicationInfo.Empty) {
				Log.Warning ("We need to repair the application, read the application info from the config file.");
				application = ApplicationInfo.Empty;
				application.Id = new Guid (RuntimeBase.Base.Configuration ["id"] ?? Guid.Empty.ToString ());
				application.DrawingNo = RuntimeBase.Base.Configuration ["drawing"];

				Log.Error ("Application read from the config file, application id: {0} with drawing number '{1}'", application.Id, application.DrawingNo);
			}

			loader.drawing = application.DrawingNo;
			// Cleared first so the Completed handler treats the download as successful only if the
			// worker sets it again.
			application.UpdateAvailable = false;
			// afterUpdate runs only when a blob was saved and the load was not cancelled or
			// failed; its exceptions are logged and not rethrown.
			loader.Completed += (s, e) => {
				
				if (!application.UpdateAvailable) {		//...we don't have to check this...but
																								//for debug reasons let us get a message here.
					Log.Trace ("AppUpdate[{0}]: No update available", loader.drawing);
					return;
				}

				if (e.Cancelled || e.Error != null) {	//as we don't have to check this also... for debug reasons let us get a message
					Log.Info ("AppUpdate[{0}]: cancel", loader.drawing);
					return;
				}

				if (afterUpdate != null) {
					try {
						afterUpdate ();
					} catch (Exception ex) {
						Log.Info ("AppUpdate[{0}]: error({1})", loader.drawing, ex.ToString ());
						return;
					}
				}

				Log.Info ("AppUpdate[{0}]: updated to deployment {1}", loader.drawing, application.DeploymentId);

			};

			loader.Start ((progress, state) => {
				try {
					var blobFilename = Path.Combine (application.CacheFolder, MitaDexManager.APP_UPDATE);
					// The URL is UpdateUrl/{Id}/{DeploymentId}/{build version}/android, with GUIDs
					// in hyphenated form.
					var url = string.Format ("{0}/{1:D}/{2:D}", AppData.MitaDex.UpdateUrl, application.Id, application.DeploymentId);
					string buildVersion = Application.MainContext.PackageManager.GetPackageInfo (Application.MainContext.PackageName, 0).VersionName;
					url += string.Format ("/{0}/android", buildVersion);

					using (var wc = new AMWebClient ()) {

						DownloadProgressChangedEventHandler downloadProgress = (s, e) => {
							// Download progress is scaled into the first 85 percent of the status
							// bar; 50 percent shows as 42.
							var total_progress = (int)(85 * (e.ProgressPercentage / 100.0f));
							RuntimeBase.Base.ShowStatusBarProgressMessage (total_progress, L.S ["Downloading update..."]);
						};

						wc.DownloadProgressChanged += downloadProgress;
						var buff = wc.DownloadDataWithProgress (url);
						wc.DownloadProgressChanged -= downloadProgress;

						// A response shorter than 5 bytes counts as no update.
						if (buff == null || buff.Length < 5) {
							application.UpdateAvailable = false;
							return;
						}

						// The bytes are saved as downloaded; ProcessUpdate decrypts them with
						// LoadEncryptedBlob.
						FileManager.SaveBlob (application, MitaDexManager.APP_UPDATE, buff, false);
						application.UpdateAvailable = true;
					}
				} catch (Exception ex) {
					// Download errors are only logged at debug level, and UpdateAvailable stays
					// false unless the blob was already saved.
					Log.Debug (ex);
				}
			}, null);

		}

		#region private state
		private readonly IApplicationService applicationService;
		private readonly IApplicationUpdateService applicationUpdateService;

		//we use the crypto handle to validate the update and decrypt it.
		private CoffeeEncryption crypto;
		#endregion private state
	}
}
