/*
 * Checks the server for an application's latest deployment and applies the result to local
 * settings and stored configuration. Y queues a background job that downloads an update payload.
 * If the payload is at least five bytes, the job writes it under NIL.aj_ and sets UpdateAvailable.
 * J requires an entry under NIL.aj_, reads it into a DataSet, and copies the deployment flags,
 * URLs and status onto shared settings. It then either hands off to a runtime download or writes
 * and merges configuration tables through I, X and MergeConfiguration. Finally it saves the
 * application record and calls RIL.anh on the payload entry.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.IO;
	using System.Net;
	using System.Text.RegularExpressions;
	using System.Data;
	using Pelvedor;
	using Newtonsoft.Json;
	
	/// <summary>
	/// With Singleton registration, one instance and its _updateWebClient field are shared by every
	/// call to J.
	/// </summary>
	[DK(AllMembers = true)]
	[JNN(typeof(HJN), IoC.RegistrationType.Singleton, null)]
	internal sealed class IPN : HJN
	{
		private readonly QIN _storageHelper;
		private readonly LIN _applicationDataHelper;
		/// <summary>
		/// Replaced on each J call and built from the update URL that is current at that moment.
		/// </summary>
		private JL _updateWebClient;
		
		public IPN(QIN storageHelper, LIN applicationDataHelper)
		{
			PEL.Q("Pelvedor.ApplicationDataService.Initialize.storageHelper", storageHelper);
			PEL.Q("Pelvedor.ApplicationDataService.Initialize.applicationDataHelper", applicationDataHelper);

			this._storageHelper = storageHelper;
			this._applicationDataHelper = applicationDataHelper;
		}
		
		/// <summary>
		/// applicationInfo is null when the payload check fails, when there is no usable Deployment
		/// row, or when anything in the try block throws. It is also set before the runtime-update
		/// early return, so callers can see the info even when no configuration was applied.
		/// </summary>
		public void J(ApplicationInfo application, out YFN applicationInfo)
		{
			PEL.Q("application", application);
			var dt = DateTime.UtcNow;
			var updateApp = false;
			var updateNotification = false;
			// This return happens before the try block, so the finally block does not run: RIL.anh
			// is not called and no update notification is raised.
			if (!RIL.ang(application, NIL.aj_))
			{
				YK.U("Application not found: {0}", new object[] { application.DrawingNo });
				applicationInfo = 	null;
				return;
			}
			var baseUrl = new Uri(UBL.MitaDex.UpdateUrl);
			// When UBL.IL is 0, the configured URL is replaced by a fixed local host on port 8080.
			// A log entry is written if the configured host differed.
			if (UBL.IL == 0)
			{
				if (baseUrl.Scheme + @"://" + baseUrl.Authority != "http://10.0.2.2")
				{
					YK.QL("Debug mode requires specific uri: \"http://10.0.2.2:<port>\"");
				}

				baseUrl = new Uri("http://10.0.2.2:8080");
			}

			this._updateWebClient = new JL($"{baseUrl.Scheme}://{baseUrl.Authority}/{"api/app/http"}");

			try
			{
				using (var ds = new DataSet())
				{
					using (var strm = new MemoryStream())
					{
						RIL.I(application, NIL.aj_, this._updateWebClient, strm);
						// Rewinding matters for the branch of ReadDataSet that reads the stream
						// itself rather than a copied byte array.
						strm.Position = 0;
						this.ReadDataSet(ds, strm);

						YFN info = null;
						if (ds.Tables.Contains("Deployment"))
						{
							info = AN.D<YFN>(ds.Tables["Deployment"], "")
							   .FirstOrDefault();
							// A false PushMessageEnabled after mapping is re-read from the
							// Deployment table's column of the same name.
							if (info != null && !info.PushMessageEnabled)
							{
								info.PushMessageEnabled = BN.W(BN.R(ds.Tables["Deployment"], "PushMessageEnabled"));
							}
						}

						applicationInfo = info;
						if (info == null)
						{
							YK.LL("Unable to load the information about the application. DeploymentId: {0}", application.DeploymentId);
							return;
						}

						// When a response lacks these columns, logging and analytics default to
						// enabled rather than to the property's default value.
						if (!ds.Tables["Deployment"].Columns.Contains("IsLogsEnabled"))
						{
							info.IsLogsEnabled = true;
						}

						if (!ds.Tables["Deployment"].Columns.Contains("IsAnalyticsEnabled"))
						{
							info.IsAnalyticsEnabled = true;
						}

						// A status change sets both flags, so the finally block raises a
						// notification even if later steps return early.
						if (this.UpdateStatus(application, info))
						{
							updateApp = true;
							updateNotification = true;
						}

						MOL.ML("Update.UpdateCheckInterval", info.UpdateCheckInterval);

						this.CheckRuntimeVersion(info);
						// CheckRuntimeVersion can only clear this flag. If it is still set, the
						// runtime URL is handed to KXL.LK and the flags are cleared. The method
						// then returns without storing configuration or advancing DeploymentId, so
						// the next check repeats this path.
						if (info.UpdateRuntimeRequired)
						{
							var runtimeURI = this.GetRuntimeUrl(info);
							if (string.IsNullOrEmpty(runtimeURI))
							{
								YK.LL("Cannot update the runtime to new version, doesn't have url to download the runtime.");
								return;
							}

							KXL.LK(runtimeURI);
							application.UpdateAvailable = false;
							updateApp = false;
							updateNotification = false;
							return;
						}

						this.UpdateNotifications(info, application);
						this.UpdateUpdateUrl(info);
						this.UpdateImageUrl(info);
						this.UpdateUsageUrl(info);

						if (application.DeploymentId == Guid.Empty)
						{
							YK.U("Application is new, or it is restarted, so all the files are to be updated to application folder.");

							var defaultConfigurationUpdated = this.I(ds, application);

							this.StoreConfiguration(ds, NIL.ai_, YXL.D.R, application);
							if (UBL.MitaDex.QN != null)
							{
								if (
									!UBL.MitaDex.QN.DrawingNo.Equals(application.DrawingNo, StringComparison.OrdinalIgnoreCase))
								{
									// AL receives application by ref through its out parameter and
									// may replace it, so every later line works on the returned
									// instance.
									this._storageHelper.AL(ds, application, out application, NIL.QN);
								}
							}

							if (KXL.EN.SingleAppMode)
							{
								if (!string.IsNullOrEmpty(KXL.EN.EN))
								{
									if (!RIL.ang(null, KXL.EN.EN))
									{
										// The callback creates an empty text file at the path it
										// receives.
										RIL.J(null, KXL.EN.EN, s => File.CreateText(s)
											   .Close(), false);
									}
								}
							}

							updateApp = true;
						}
						else
						{
							// For an existing deployment, updateApp is true only when
							// MergeConfiguration reports a change by returning a DataSet. An
							// exception it throws goes to the catch below.
							updateApp = this.MergeConfiguration(ds, application) != null;
						}

						this.UpdateLogging(application, info);
						this.UpdateAnalytics(application, info);
						// DeploymentId advances only after every settings step succeeds. Z is
						// keyed by drawing number, so the stored entry for this application is
						// replaced.
						application.DeploymentId = info.Latest;
						application.LatestDeploymentDate = info.LatestDeploymentDate;
						
						this._storageHelper.Z[application.DrawingNo] = application;

						YK.QL("Changing Application version to {0}, {1}, {2}, {3}", application.DeploymentId, application.DrawingNo, application.Name, TZL.Q(dt));

						this._storageHelper.ML();
					}
				}
			}
			catch (Exception ex)
			{
				// The finally block still runs, so flags set before the failure, such as a status
				// change, still trigger a notification.
				applicationInfo = null;
				YK.G("Unable to check for application updates: {0}", ex);
			}
			finally
			{
				RIL.anh(application, NIL.aj_);
				// Suppose the status is unchanged but merged configuration changed, so updateApp
				// is true and updateNotification is false. If QN has the same drawing number,
				// QN.UpdateAvailable is set. Every other combination calls KXL.UN.
				if ((updateApp || updateNotification))
				{
					if (
						UBL.MitaDex.QN != null)
					{
						if (UBL.MitaDex.QN.DrawingNo.Equals(
							application.DrawingNo,
							StringComparison.OrdinalIgnoreCase) && !updateNotification)
						{
							UBL.MitaDex.QN.UpdateAvailable = true;
						}
						else
						{
							KXL.UN(application, false, false);
						}
					}
					else
					{
						KXL.UN(application, false, false);
					}
				}
			}
		}

		private void ResetUpdateFlags(ApplicationInfo application, ref bool updateApp, ref bool updateNotification)
		{
			application.UpdateAvailable = false;
			updateApp = false;
			updateNotification = false;
		}
		
		/// <summary>
		/// Returns null when nothing changed, ds itself when the Deployment row marks New, or the
		/// merged stored configuration when at least one update was counted. Throws
		/// ApplicationException when the stored configuration cannot be loaded.
		/// </summary>
		private DataSet MergeConfiguration(DataSet ds, ApplicationInfo Application)
		{
			PEL.Q("ds", ds);
			PEL.Q("application", Application);
			
			YK.U("Configuration", "Merging new configuration data to old one, configuration data has tables {0}", new object[] { AN.ads(ds) });
			var isNewDT = BN.W(BN.R(ds, "Deployment", "New"));

			// Table names other than .IsInitial, Location and Deployment count as content. A
			// DataSet holding only those returns null here, even when New is set.
			var queue = ds.Tables.Cast<DataTable>().Select(_ => _.TableName).ToList();
			var keepCurrent = queue.Remove(".IsInitial");
			var hasDefault = queue.Remove("Location");
			var hasDt = queue.Remove("Deployment");

			if (queue.Count < 1) 
				return null;

			if (isNewDT)
			{
				YK.QL("New configuration is detected");
				RIL.anh(Application, NIL.ai_);
				if (BN.W(BN.R(ds, "Deployment", "InitialValuesOnly")))
					RIL.anh(Application, "initial.ds");
				else 
				RIL.J(Application, "initial.ds", new[] {".new", ".DebugMode"});
				var defaultConfigurationUpdated = this.I(ds, Application);
				
				queue.RemoveAll(_ => _.StartsWith(".new"));
				
				this.StoreConfiguration(ds, NIL.ai_, YXL.D.R, Application);

				return ds;
			}

			var updates = 0;

			DataSet def = new DataSet();
			try
			{
				// On a SecurityException, def keeps the empty DataSet created above, so the merge
				// continues into an empty base after the cached file is removed.
				def = this.LoadConfiguration(NIL.ai_, YXL.D.R, Application);
			}
			catch (System.Security.SecurityException)
			{
				YK.U("Attempting to delete configuration cache that was built using an other crypto key configuration");

				RIL.anh(Application, NIL.ai_);
			}
			catch (Exception ex)
			{
				YK.G(ex);
				def = null;
			}

			// def is null when LoadConfiguration returned null or failed with a non-security error;
			// without a base to merge into, the whole check fails.
			if (def == null)
			{
				throw new ApplicationException("Default configuration couldn't be loaded");
			}

			// Attachments written by X count as one update, however many rows they had.
			if (this.X(ds, Application))
				updates++;

			// Table names starting with fd. (any case), or equal to User data, are passed through
			// AN.D together with subSet. Y then works on def and ds, and X on subSet; their
			// returned counts are added to updates.
			var tableList = new List<String>(ds.Tables.Cast<DataTable>().Where(_ => _.TableName.ToLowerInvariant().StartsWith("fd.") || _.TableName.Equals("User data", StringComparison.OrdinalIgnoreCase)).Select(_ => _.TableName));
			using (var subSet = new DataSet())
			{
				foreach (var tableName in tableList)
				{
					AN.D(tableName, ds, subSet, false);
				}
				updates += this._applicationDataHelper.Y(def, ds);
				updates += this._applicationDataHelper.X(subSet, Application);
			}

			// The merged configuration is saved only when some step reported a change, which
			// avoids rewriting the encrypted file on every check.
			if (updates > 0)
			{
				this.StoreConfiguration(def, NIL.ai_, YXL.D.R, Application);
				return def;
			}

			return null;
		}
		
		private DataSet LoadConfiguration(string file, JL serializer, ApplicationInfo app)
		{
			return UBL.MitaDex.amu(file, serializer, app);
		}

		private void StoreConfiguration(DataSet ds, string file, JL serializer, ApplicationInfo app)
		{
			YK.U("Configuration", "Storing default configuration to file: {0}", new object[] { AN.ads(ds) });

			AppData.MitaDex.SaveEncryptedDataSet(ds, file, serializer, app);
		}

		/// <summary>
		/// The server value is normalized through IU.T and compared without regard to case. Only on
		/// a difference is the shared setting replaced and passed to MOL.ML.
		/// </summary>
		private void UpdateUsageUrl(YFN info)
		{
			if (IU.T(info.UsageUrl, true).Equals(UBL.MitaDex.UsageUrl, StringComparison.InvariantCultureIgnoreCase) == false)
			{
				YK.V("Update usage url from {0} to {1}", new object[] { UBL.MitaDex.UsageUrl, info.UsageUrl });

				UBL.MitaDex.UsageUrl = IU.T(info.UsageUrl, true);
				
				MOL.ML("Update.UsageUrl", UBL.MitaDex.UsageUrl);
			}
		}

		/// <summary>
		/// Follows the same compare, replace and MOL.ML steps as UpdateUsageUrl, for the image URL.
		/// </summary>
		private void UpdateImageUrl(YFN info)
		{
			if (IU.T(info.ImageUrl, true).Equals(UBL.MitaDex.ImageUrl, StringComparison.InvariantCultureIgnoreCase) == false)
			{
				YK.V("Update images url from {0} to {1}", new object[] { UBL.MitaDex.ImageUrl, info.ImageUrl });

				UBL.MitaDex.ImageUrl = IU.T(info.ImageUrl, true);
				
				MOL.ML("Update.ImageUrl", UBL.MitaDex.ImageUrl);
			}
		}

		/// <summary>
		/// Follows the same steps for the update URL. The new value takes effect on the next J
		/// call, which builds its endpoint from it.
		/// </summary>
		private void UpdateUpdateUrl(YFN info)
		{
			if (IU.T(info.UpdateUrl, true).Equals(UBL.MitaDex.UpdateUrl, StringComparison.InvariantCultureIgnoreCase) == false)
			{
				YK.U("Update url for updates from {0} to {1}", new object[] { UBL.MitaDex.UpdateUrl, info.UpdateUrl });

				UBL.MitaDex.UpdateUrl = IU.T(info.UpdateUrl, true);
				
				MOL.ML("Update.UpdateUrl", UBL.MitaDex.UpdateUrl);
			}
		}

		private void UpdateNotifications(YFN serverData, ApplicationInfo local)
		{
			if (local.HasNotification != serverData.PushMessageEnabled)
			{
				YK.QL("Update notifications from {0} in {0}", new object[] { serverData.PushMessageEnabled ? "enabled" : "disabled" });
				local.HasNotification = serverData.PushMessageEnabled;
			}
		}

		private void UpdateAnalytics(ApplicationInfo local, YFN serverData)
		{
			if (local.IsAnalyticsEnabled != serverData.IsAnalyticsEnabled)
			{
				YK.H("Update analytics enabled from {0} to {1}", local.IsAnalyticsEnabled,
					serverData.IsAnalyticsEnabled);

				local.IsAnalyticsEnabled = serverData.IsAnalyticsEnabled;
			}
		}

		private void UpdateLogging(ApplicationInfo local, YFN serverData)
		{
			if (local.IsLoggingEnabled != serverData.IsLogsEnabled)
			{
				YK.H("Update Logging from {0} to {1}", local.IsLoggingEnabled, serverData.IsLogsEnabled);

				local.IsLoggingEnabled = serverData.IsLogsEnabled;
			}
		}
		
		private string GetRuntimeUrl(YFN info)
		{
			// A null URL becomes empty, which J treats as having no runtime download available.
			return info.GooglePlayUrl ?? string.Empty;
		}

		/// <summary>
		/// The flag is cleared only when both versions parse and the server's version is not
		/// higher. For example, RuntimeVersion 2.1 against installed 2.1.0 compares as lower, so
		/// the flag is cleared. An unparsable value on either side leaves the server's flag as it
		/// is.
		/// </summary>
		private void CheckRuntimeVersion(YFN info)
		{
			var asm = BJ.Y.PackageManager.GetPackageInfo(BJ.Y.PackageName, 0).VersionName;

			if (Version.TryParse(info.RuntimeVersion, out var runtimeVersion))
			{
				if (Version.TryParse(asm, out var currentVersion))
				{
					if (runtimeVersion <= currentVersion)
					{
						YK.V("Current Android Runtime {0} is newer or same than Current application version {0}", currentVersion);
						info.UpdateRuntimeRequired = false;
					}
				}
			}
		}

		private bool IsStoreUpdateAvailable(YFN info, out bool requiredUpdate)
		{
			PEL.Q("info", info);
			var versionRegex = new Regex(@"^(?<ver>(?:(?:(?<!\d)\d{1,6}(?!\d))\.?){2,4})$", RegexOptions.Compiled);
			Version currentVersion = null, update = null, required = null;

			string asm;

			asm = BJ.Y.PackageManager.GetPackageInfo(BJ.Y.PackageName, 0).VersionName;

			if (versionRegex.IsMatch(input: asm))
				Version.TryParse(versionRegex.Match(input: asm).Groups["ver"].Value, result: out currentVersion);
			if (versionRegex.IsMatch(input: info.AvailableStoreVersion))
				Version.TryParse(versionRegex.Match(input: info.AvailableStoreVersion).Groups["ver"].Value, result: out update);
			if (versionRegex.IsMatch(input: info.RequiredStoreVersion))
				Version.TryParse(versionRegex.Match(input: info.RequiredStoreVersion).Groups["ver"].Value, result: out required);
			
			if (currentVersion != null && update != null && required != null)
			{
				requiredUpdate = required.CompareTo(currentVersion) > 0;
				return update.CompareTo(currentVersion) > 0;
			}
			
			requiredUpdate = false;
			return false;
		}

		private bool UpdateStatus(ApplicationInfo application, YFN applicationInfo)
		{
			// Returns true only when the server status differs and has been copied onto the local
			// record.
			if (application.StatusCode == applicationInfo.ApplicationStatus)
			{
				return false;
			}

			application.StatusCode = applicationInfo.ApplicationStatus;
			
			YK.H("Updating application status.code to {0}", applicationInfo.ApplicationStatus);

			return true;
		}
		
		private void ReadDataSet(DataSet ds, MemoryStream strm)
		{
			// When the first two bytes are 80 and 75, the whole buffer goes through QGL.Q before
			// parsing. Otherwise the original stream is parsed. An empty stream makes the index
			// lookups throw, and J's catch turns that into a null result.
			var ba = strm.ToArray();

			if (ba[0] == 80 && ba[1] == 75)
			{
				using (var ms = QGL.Q(ba))
				{
					SN.U(ms, ds);
				}
			}
			else
			{
				SN.U(strm, ds);
			}
		}

		private void MergeUserData(DataTable dt, ApplicationInfo application)
		{
			// If nothing is stored under NIL.J yet, the incoming table is saved as is. Otherwise
			// the stored table is loaded and combined through AN.C, and it is rewritten only when
			// AN.C returns a positive count.
			if (RIL.ang(application, NIL.J) == false)
			{
				AppData.MitaDex.SaveEncryptedDataTable(dt, NIL.J, YXL.D.R, application);

				return;
			}

			using (var strm = new MemoryStream())
			{
				using (var def = new DataTable("User data"))
				{
					RIL.I(application, NIL.J, YXL.D.R, strm);
					strm.Position = 0;
					SN.U(strm, def);
					if (AN.C(def, dt) > 0)
					{
						AppData.MitaDex.SaveEncryptedDataTable(def, NIL.J, YXL.D.R, application);
					}
				}
			}
		}
		
		/// <summary>
		/// Each table whose name starts with .new is saved to its own file named after it plus .ds,
		/// so .newForms becomes .newForms.ds. Returns true when any table or attachment was
		/// written.
		/// </summary>
		public bool I(DataSet ds, ApplicationInfo application)
		{
			PEL.Q("dataSet", ds);
			PEL.Q("application", application);
			
			var attachmentNames = new List<string>();
			// The All predicate always returns true, so every matching table is written. Tables
			// are removed only after enumeration, since removing them from ds.Tables mid-loop
			// would break the enumeration.
			var configurationUpdated = ds.Tables.Cast<DataTable>()
			   .Where(_ => _.TableName.StartsWith(".new"))
			   .All(t =>
				{
					AppData.MitaDex.SaveEncryptedDataTable(t, t.TableName + ".ds", YXL.D.R, application);
					attachmentNames.Add(t.TableName);
					return true;
				});

			if (ds.Tables.Contains("User data"))
			{
				RIL.J(() => this.MergeUserData(ds.Tables["User data"], application));
				attachmentNames.Add("User data");
			}

			var attachments = this.X(ds, application);
			if (attachmentNames.Count > 0)
			{
				YK.V("Updated {0} files: {1}", attachmentNames.Count, string.Join(", ", attachmentNames.ToArray()));
				// Removing the written tables keeps StoreConfiguration from saving them a second
				// time inside the main configuration file.
				attachmentNames.ForEach(t => ds.Tables.Remove(t));
			}

			return attachmentNames.Count > 0 | attachments;
		}

		/// <summary>
		/// Each attachment row's content is UTF-8 encoded, run through YXL.D.R.I and written under
		/// attachments/FullName. Returns true when the table had any rows, even if every row was
		/// skipped. The table is removed from ds either way.
		/// </summary>
		public bool X(DataSet ds, ApplicationInfo application)
		{
			if (ds.Tables.Contains(".Attachments"))
			{
				var dtAttachments = ds.Tables[".Attachments"];

				foreach (DataRow row in dtAttachments.Rows)
				{
					var fileName = BN.aeo(row["FullName"]);
					if (!IsRelativeAttachmentName(fileName))
					{
						YK.G("Skipping attachment with invalid name: {0}", fileName);
						continue;
					}

					var content = BN.aeo(row[".~AttachmentSrcs"]);

					using (var inStrm = new MemoryStream(Encoding.UTF8.GetBytes(s: content)))
					{
						inStrm.Position = 0;
						using (var outStrm = new MemoryStream())
						{
							YXL.D.R.I(inStrm, outStrm);

							RIL.J(application, string.Format("attachments/{0}", fileName), outStrm.ToArray(), false);
						}
					}
				}

				ds.Tables.Remove(".Attachments");

				return dtAttachments.Rows.Count > 0;
			}

			return false;
		}

		/// <summary>
		/// Null or empty names are accepted. Rooted paths are rejected, as is any segment equal to
		/// .. after trimming. For example, docs/a.pdf passes, while a/../b and a/ .. /b fail.
		/// </summary>
		private static bool IsRelativeAttachmentName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return true;

			if (Path.IsPathRooted(name))
				return false;

			return name.Split('/', '\\').All(s => s.Trim() != "..");
		}
		
		public void Y(ApplicationInfo application, Action callback)
		{
			var info = new JPL();

			// If fewer than 3000 ms have passed since the tick count in UBL.Q, the job is delayed
			// by 3000 ms. For example, 1000 ms elapsed means a 3000 ms delay.
			if ((int)((DateTime.UtcNow.Ticks - UBL.Q) / TimeSpan.TicksPerMillisecond) < 3000)
			{
				info.DelayToStart = 3000;
			}

			info.WaitTimeForCompletion = 0;
			
			if (application == null || application == ApplicationInfo.Empty)
			{
				YK.U("Loading Application Information from Manifest");

				application = ApplicationInfo.Empty;
				// A missing AppId falls back to the empty Guid's string, so the Guid constructor
				// still succeeds.
				application.Id = new Guid(KXL.EN.Configuration["AppId"] ?? Guid.Empty.ToString());
				application.DrawingNo = KXL.EN.Configuration["DrawingNo"];
				
				YK.G("DrawingNo wasn't found. ApplicationID: {0}, DrawingNo: {1}", application.Id, application.DrawingNo);
			}

			info.I = application.DrawingNo;

			// Cleared before the job runs, so the completion handler treats the job as
			// unsuccessful unless the download sets the flag again.
			application.UpdateAvailable = false;

			// The checks run in order: an unset flag, then cancellation or error, then the
			// callback. Any of them stops the handler before the success log.
			info.W += new EventHandler<IPL>(
				delegate(object sender, IPL e)
				{
					if (application.UpdateAvailable == false)
					{
						YK.V("Update of {0} has been cancelled because required parameter were not met", new object[] { info.I });
						return;
					}

					if (e.Cancelled || e.Error != null)
					{
						YK.QL("Updating {0} has failed", new object[] { info.I });
						return;
					}

					if (callback != null)
					{
						try
						{
							callback();
						}
						catch (Exception ex)
						{
							YK.QL("Failed to invoke callback method for the completed update of {0}, error: {1}", new object[] { info.I, ex.ToString() });
							return;
						}
					}

					YK.QL("Update of {0} has been successfully completed. DeploymentId: {1}", new object[] { info.I, application.DeploymentId });
				});

			info.O(
				delegate(Pelvedor.ProgressCallback progress, object state)
				{
					try
					{
						var url = string.Format("{0}/apps/update?k={1}&d={2}", UBL.MitaDex.UpdateUrl, application.Id, application.DeploymentId);
						var apkFilename = BJ.Y.PackageManager.GetPackageInfo(BJ.Y.PackageName, 0).VersionName;
						url += string.Format("&v={0}", apkFilename);
						using (var wc = new LBL())
						{
							DownloadProgressChangedEventHandler dpch = (o, e) =>
							{
								// Download progress is scaled into 0–85; for example, 50 percent
								// gives 42.5, which is passed on as 42.
								var progressValue = 85 * ((float)e.ProgressPercentage / 100);

								KXL.EN.BN((int)progressValue, AK.J["Update.Checking"]);
							};

							wc.DownloadProgressChanged += dpch;
							byte[] bytes = wc.X(url);
							wc.DownloadProgressChanged -= dpch;
							// A null response, or one shorter than five bytes, counts as no
							// update. Otherwise the bytes are stored under NIL.aj_, which J
							// requires before it does anything.
							if (bytes == null || bytes.Length < 5)
							{
								application.UpdateAvailable = false;
								return;
							}

							RIL.J(application, NIL.aj_, bytes, false);

							application.UpdateAvailable = true;
						}
					}
					catch (Exception ex)
					{
						// On an exception, UpdateAvailable stays false from the reset above, so
						// the completion handler logs a cancellation.
						YK.H(ex);
					}
				}, null);
		}
	}
}
