using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Logs a user in and holds the session
	/// </summary>
	/// <remarks>
	///  The name is deceiving this class can be used to be conencted to the service and without beeing logged in
	/// </remarks>
	internal class LoginManager
	{
		private readonly IApplicationUpdateService updateService;

		internal virtual IPelvedorService Client
		{
			get;
			private set;
		}

		/// <summary>
		/// Occurs when login is failed due permissions or wrong credentials
		/// </summary>
		internal event EventHandler LoginFailed;

		/// <summary>
		/// Loginmanager constructor. Takes a IPelvedorService.
		/// </summary>
		/// <param name="client">ProxyClient</param>
		/// <remarks>
		/// IPelvedorService is an interface to the Proxy class. 
		/// A interface rather than a class is given due to the possibility of injecting a fake proxy
		/// </remarks>
		public LoginManager(IPelvedorService client)
		{
			Client = client;
			updateService = ServiceLocator.Default.Resolve<IApplicationUpdateService>();
		}

		/// <summary>
		/// Logins a user to the server
		/// </summary>
		/// <param name="loginIdentity">login identity(ofte EmailAddress)</param> 
		/// <param name="loginToken">Login token (most often password)</param>
		/// <param name="progress">Progress callback</param>
		/// <returns><c>true</c>, if the login was succesful, <c>false</c> otherwise</returns>        
		internal bool Login(string loginIdentity, string loginToken, ProgressCallback progress = null)
		{
			if (string.IsNullOrEmpty(loginIdentity) || string.IsNullOrEmpty(loginToken))
			{
				Log.Warning("No valid credentials have been provided");
				return false;
			}

			var currentUser = Session.Current.User;
			// An e-mail match ignores case but the password must match exactly, and a user without
			// a loaded application list is logged in again.
			if (currentUser != null
				&& !string.IsNullOrEmpty(currentUser.EmailAddress)
				&& currentUser.EmailAddress.Equals(loginIdentity, StringComparison.OrdinalIgnoreCase)
				&& currentUser.Password == loginToken
				&& currentUser.Applications != null)
			{
				// User is logged in and existing info matches
				return true;
			}

			try
			{
				// we will laod the applications from our evelope in our recent data 
				if ((AMUser.Current.EmailAddress ?? string.Empty).Equals(loginIdentity, StringComparison.InvariantCultureIgnoreCase) && AMUser.Current.Password == loginToken)
				{
					Session.Current.User = AMUser.Current;
					// Known user with matching credentials: the list comes from the encrypted
					// cache so login returns at once, and the server check runs later as a
					// background task that replaces the list only if it returns one.
					var recentApps = LoadApplications();
					if (recentApps != null)
					{
						Session.Current.User.Applications = recentApps;

						// ok everything is in place now schedule a data update on idle
						AppData.MitaDex.StartTask((prgs, state) =>
						{
							var theApps = ValidateAndUpdate(loginIdentity, loginToken);
							if (theApps != null)
								Session.Current.User.Applications = theApps;
						});

						ReadDesignerInfo();

						return true;
					}
				}
				else if ((AMUser.Current.EmailAddress ?? string.Empty).Equals(loginIdentity, StringComparison.InvariantCultureIgnoreCase)
						 && AMUser.Current.Password != loginToken
						 && AMUser.Current.Id != Guid.Empty)
				{
					// this could happen when the user did change it's password somewhere else
					// for consistency reset the ticket
					Log.Debug("Reset the applications ticket because the user did change it's password.");
					// Resetting the ticket to 0 makes the next UpdateKnownApplications request the
					// full application list instead of only the changes.
					SystemInfo.SaveSetting(string.Format("{0}.applications.ticket", AMUser.Current.Id), "0");
				}

				// Reached when there is no cached user, the cache could not be read, or the
				// credentials differ; this path waits on the server before returning.
				var apps = ValidateAndUpdate(loginIdentity, loginToken);
				if (apps != null)
				{
					Session.Current.User.Applications = apps;

					ReadDesignerInfo();
					return true;
				}
			}
			catch (Exception e)
			{
				Log.Error(e);
			}
			return false;
		}

		/// <summary>
		/// Logins a user to the server
		/// </summary>
		/// <param name="userId">social login identity</param>         
		/// <returns><c>true</c>, if the login was succesful, <c>false</c> otherwise</returns> 
		internal bool Login(string userId, ProgressCallback progress = null)
		{
			if (string.IsNullOrEmpty(userId))
			{
				Log.Warning("No valid credentials have been provided");
				return false;
			}
			var userIdentity = Guid.Empty;
			if (!Guid.TryParse(userId, out userIdentity))
			{
				Log.Warning("No valid credentials have been provided");
				return false;
			}

			var currentUser = Session.Current.User;
			if (currentUser != null)
			{
				// A social session is reused only when the parsed Guid matches and the application
				// list is already loaded.
				if(currentUser.Id.Equals(userIdentity) &&
				   currentUser.Applications != null) {
					// User is logged in and existing info matches
					return true;
				}
			}

			try 
			{
				if (AMUser.Current.Id == userIdentity) {
					// The session user is set before LoadApplications, which builds the cache file
					// name from Session.Current.User.Id.
					Session.Current.User = AMUser.Current;
					var recentApps = LoadApplications();
					if(recentApps != null) {
						Session.Current.User.Applications = recentApps;

						// ok everything is in place now schedule a data update on idle
						AppData.MitaDex.StartTask((prgs, state) =>
						{
							var theApps = ValidateAndUpdate(userIdentity);
							if (theApps != null)
								Session.Current.User.Applications = theApps;
						});

						ReadDesignerInfo();

						return true;
					}
				}

				var apps = ValidateAndUpdate(userIdentity);
				if (apps != null) {
					Session.Current.User.Applications = apps; 

					ReadDesignerInfo();
					return true;
				}
			} 
			catch (Exception e) 
			{
				Log.Error(e);
			}
			return false;
		}

		private void ReadDesignerInfo()
		{
			if (AppData.IsPreviewer)
				AppData.MitaDex.StartTask((prgs, state) =>
				{
					// we just will hold a single library,
					var designerMgr = Session.Current.DesignerManager;
					// Designer data is loaded only once per session; once a DesignerManager
					// exists, later logins skip both the local read and the server update.
					if (designerMgr == null)
					{
						var theData = ReadDesignerInfoDataSet(MitaDexManager.DESIGNER_DATA);
						if (theData != null)
						{
							designerMgr = new DesignerManager();
							designerMgr.LoadDesignerInfo(theData);
							Session.Current.DesignerManager = designerMgr;
							theData.Dispose();
						}
						UpdateDesignerInfo();
					}
				});
		}

		internal List<ApplicationInfo> ValidateAndUpdate(string loginIdentity, string loginToken)
		{
			return GetApplications(PerformLogin(loginIdentity, loginToken));
		}

		internal List<ApplicationInfo> ValidateAndUpdate(Guid userIdentity)
		{
			return GetApplications(PerformSocialLogin(userIdentity));
		}

		private List<ApplicationInfo> GetApplications(AMUser user) 
		{
			if(user != null) {
				// The session user is replaced before the update because UpdateKnownApplications
				// reads Session.Current.User.
				Session.Current.User = user;
				return UpdateKnownApplications();
			}
			return null;
		}

		private AMUser PerformLogin(string loginIdentity, string loginToken)
		{
			try
			{
				using (var ds = Client.Login(loginToken, loginIdentity, SystemInfo.DeviceID))
				{
					if (ds != null && ds.Tables.Contains("Info"))
					{
						using (var info = ds.Tables["Info"])
						{
							var dr = info.FirstRow();
							var userId = dr["UserId"].DBGuid();
							// An empty UserId in the Info row means the server refused the login;
							// LoginFailed is raised and null is returned.
							if (userId == Guid.Empty)
							{
								dr["FailureReason"].DBInt();
								HandleLoginFailed();
								return null;
							}
							AMUser.Current = new AMUser(userId, loginIdentity, loginToken);
							AMUser.Current.LiveViewAutoConnect = dr.FirstField("LiveViewAutoConnect").DBBool();
							AMUser.Current.LiveViewEnabled = dr.FirstField("LiveViewEnabled").DBBool();
							AMUser.Current.IsDemoUser = dr.FirstField("IsDemoUser").DBBool();
							AMUser.Current.IsPelvedorUser = dr.FirstField("IsPelvedorUser").DBBool();
							AMUser.Current.IsPelvedorSupporter = dr.FirstField("IsPelvedorSupporter").DBBool();
							return AMUser.Current;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return null;
		}

		private AMUser PerformSocialLogin(Guid userIdentity)
		{
			try
			{
				using (var ds = Client.Login(userIdentity, SystemInfo.DeviceID))
				{
					if (ds != null && ds.Tables.Contains("Info"))
					{
						using (var info = ds.Tables["Info"])
						{
							var dr = info.FirstRow();
							var userId = dr["UserId"].DBGuid();
							
							if (userId == Guid.Empty)
							{
								HandleLoginFailed();
								return null;
							}

							// The session user keeps the requested identity and has no e-mail or
							// password, so the credential-based Login can never match it from the
							// cache.
							AMUser.Current = new AMUser(userIdentity, string.Empty, string.Empty);
							AMUser.Current.LiveViewEnabled = dr.FirstField("LiveViewEnabled").DBBool();
							AMUser.Current.LiveViewAutoConnect = dr.FirstField("LiveViewAutoConnect").DBBool();
							AMUser.Current.UserType = UserType.SocialLoginUser;
							return AMUser.Current;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return null;
		}

		private AMUser PerformHostedLogin(Guid userIdentity)
		{
			try
			{
				using (var ds = Client.Login(userIdentity, SystemInfo.DeviceID))
				{
					if (ds != null && ds.Tables.Contains("Info"))
					{
						using (var info = ds.Tables["Info"])
						{
							var dr = info.FirstRow();
							var userId = dr["UserId"].DBGuid();

							if (userId == Guid.Empty)
							{
								HandleLoginFailed();
								return null;
							}

							AMUser.Current = new AMUser(userIdentity, string.Empty, string.Empty);
							// Hosted users never get live view, whatever the server sends.
							AMUser.Current.LiveViewEnabled = false;
							AMUser.Current.UserType = UserType.HostedUser;
							return AMUser.Current;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Login as host
		/// </summary>
		/// <param name="credentials">Credentials</param>
		/// <returns><c>true</c> if succesful, otherwise <c>false</c></returns>
		internal bool LoginAsHost(string credentials)
		{
			var identity = Guid.Empty;
			if (!Guid.TryParse(credentials, out identity))
			{
				Log.Warning("Invalid credentials for host login");
				return false;
			}

			// Succeeds only when PerformHostedLogin returns the same instance it just stored in
			// AMUser.Current; a null result never counts as success.
			var hostUser = PerformHostedLogin(identity);
			return hostUser != null && AMUser.Current == hostUser;
		}

		/// <summary>
		/// Reads the applications of the current user
		/// </summary>
		/// <returns>List with information about applications</returns>
		private List<ApplicationInfo> LoadApplications()
		{
			var fileName = string.Format("{0:N}.{1}", Session.Current.User.Id, MitaDexManager.MY_APPS_DATA);
			DataTable theDt = ReadApplicationsTable(fileName);

			return theDt != null ? MitaDex.DBHelper.ConvertTo<ApplicationInfo>(theDt) : null;
		}

		DataTable ReadApplicationsTable(string fileName)
		{
			// A missing cache file yields null, which callers treat as "nothing cached"; a read
			// failure yields null as well.
			if (FileManager.BlobExists(null, fileName) == false)
				return null;

			try
			{
				return AppData.MitaDex.ReadEncryptedDataTable(fileName, Session.Current.Crypto);
			}
			catch { /* i think if we went ok in the past we can assume nothing happens now */ }
			return null;
		}

		List<ApplicationInfo> UpdateKnownApplications()
		{
			var newCnt = 0;
			List<ApplicationInfo> apps = null;
			var user = Session.Current.User;
			if(user == null)
				return null;  
			
			var ticketKey = string.Format("{0}.applications.ticket", user.Id);
			var fileName = string.Format("{0:N}.{1}", Session.Current.User.Id, MitaDexManager.MY_APPS_DATA);
			// The ticket is the server timestamp of the last applied update and is sent so the
			// server can answer with changes only; 0 asks for the full list.
			var theTicket = SystemInfo.LoadSetting(ticketKey, "0").DBULong();
			Log.InfoWithCategory("data", "Get updated apps for '{0}' (ticket:{1})", user.Id, theTicket);
			var recentApps = Client.GetApplications(user.Id, theTicket, false);
			if (recentApps != null && recentApps.Tables.Contains("Info") && recentApps.Tables.Contains("Applications"))
			{
				// Read in recent user applications
				DataTable recentInfos = ReadApplicationsTable(fileName);
				// recentInfos may be null on first login or after the cache was deleted; then the
				// server table is used whole and every row counts as new.
				Log.InfoWithCategory("Data", "{0} in local applist.", recentInfos == null ? 0 : recentInfos.Rows.Count);
				bool mergedFromCache = recentInfos != null;
				if(recentInfos != null) {
					newCnt = recentInfos.MergeTable(recentApps.Tables["Applications"]);
				}
				else
				{
					recentInfos = recentApps.Tables["Applications"];
					newCnt = recentInfos.Rows.Count;
				}

				apps = MitaDex.DBHelper.ConvertTo<ApplicationInfo>(recentInfos);

				// check for the reviewer on AppStore
				if (AMUser.Current.IsReviewUser
					&& apps.Count > 0)
				{
					// check if there is an Pelvedor app, load it
					var selectedApp = apps.FirstOrDefault(x => x.IsOwner && !x.IsDemo);
					if (selectedApp == null)
					{
						selectedApp = apps.FirstOrDefault();
					}
					RuntimeBase.StartApplication(selectedApp, false, false);
					return apps;
				}

				var expAppCount = recentApps.FirstField("Info", "AppCount").DBInt();
				var timestamp = recentApps.FirstField("Info", "TimeStamp").DBULong();
				// A count that disagrees with the server's AppCount means the local list and the
				// ticket are out of step, so the ticket goes back to 0, the cached file is deleted
				// and the whole list is fetched again by recursion, once: a full list (ticket 0)
				// fetched without a cached file that still differs is kept.
				if (expAppCount != apps.Count && (mergedFromCache || theTicket != 0))
				{
					Log.Info("Reget applist. Got:{0}, exp:{1}, ticket:{2}, now:{3}", apps.Count, expAppCount, theTicket, timestamp);
					// something wrong reget all requessts
					SystemInfo.SaveSetting(ticketKey, ((ulong)0).DBULong().ToString());
					// delete the file instead so it can be re-requested
					FileManager.DeleteWhenExists(Path.Combine(SystemInfo.CacheFolder, fileName));
					// Re-request the list of available applications to the user.
					return UpdateKnownApplications();
				}

				// Save new apps
				SystemInfo.SaveSetting(ticketKey, timestamp.ToString());
				// The merged table is written back only when the merge reported new or changed
				// rows, so an unchanged list costs no disk write.
				if (newCnt > 0) 
				{
					Log.Info("Got info for {0} app(s)", newCnt);
					AppData.MitaDex.SaveEncryptedDataTable(recentInfos, fileName, Session.Current.Crypto); 
				}
			}
			else 
			{
				// A fail-safe to allow users without a network connection to operate.
				DataTable appTable = ReadApplicationsTable(fileName);
				if (appTable != null)
					apps = MitaDex.DBHelper.ConvertTo<ApplicationInfo>(appTable);
			}
			return apps;
		}

		DataSet ReadDesignerInfoDataSet(string fileName)
		{
			return AppData.MitaDex.ReadEncryptedDataSet(fileName, Session.Current.DesignerCrypto);
		}

		internal void UpdateDesignerInfo()
		{
			var progress = "";    
			var updates = 0;
			try
			{
				// Update designer info from server
				var designerTicket = SystemInfo.LoadSetting("designerinfo.ticket", "0").DBULong();
				// Without a local designer data set the stored ticket is ignored and 0 is sent, so
				// a full data set is requested.
				var theInfo = ReadDesignerInfoDataSet(MitaDexManager.DESIGNER_DATA);
				if (theInfo == null)
					designerTicket = 0;

				var dsDesigner = Client.GetDesignerInfo(designerTicket);
				// No tables in the answer means the local data is current.
				if (dsDesigner == null || dsDesigner.Tables.Count == 0)
				{
					Log.TraceWithCategory("LiveView", "Designer up to date. ticket: {0}", designerTicket);
					return;
				}

				// is is an update?
				if (theInfo != null)
				{
					if (!dsDesigner.Tables.Contains("Info"))
					{
						Log.Warning("De designer info update does not contain an info table, we will skip the update");
						return;
					}

					using (var info = dsDesigner.Tables["Info"])
					{
						// The Info table only carries the new ticket and is removed so it is not
						// merged into the designer data.
						SystemInfo.SaveSetting("designerinfo.ticket", info.Rows[0]["TimeStamp"].DBULong().ToString());
						dsDesigner.Tables.Remove(info);
						progress += "timestamp,";
					}

					if (dsDesigner.Tables.Contains("Translations"))
					{
						progress += "translations,";
						Log.InfoWithCategory("LiveView", "Got system translations");
						MergeTranslations(dsDesigner.Tables["Translations"]);
						// Translations are stored in their own encrypted file and are removed so
						// they are not merged into the designer data.
						dsDesigner.Tables.Remove("Translations");
					}

					updates += updateService.MergeDataSet(theInfo, dsDesigner);
				}
				else
				{
					if (dsDesigner.Tables.Contains("Translations"))
					{
						progress += "translations,";
						Log.InfoWithCategory("LiveView", "Got system translations");
						MergeTranslations(dsDesigner.Tables["Translations"]);
						dsDesigner.Tables.Remove("Translations");
					}
					// On a first download the server data set becomes the designer data and always
					// counts as one change, so it is loaded and saved.
					theInfo = dsDesigner;
					// new data any changes required
					updates++;
				}

				dsDesigner.Dispose();

				if (updates > 0)
				{
					progress += "reload,";
					// reload
					var desmgr = new DesignerManager();
					desmgr.LoadDesignerInfo(theInfo);
					Session.Current.DesignerManager = desmgr;
					AppData.MitaDex.SaveEncryptedDataSet(theInfo, MitaDexManager.DESIGNER_DATA, Session.Current.DesignerCrypto);
					// Saving happens only after the new manager has loaded the data.
					theInfo.Dispose();
				}

				return;
			}
			catch (Exception aex)
			{
				Log.Error(aex);
				// Any failure resets the ticket so the next update fetches the full designer data.
				SystemInfo.SaveSetting("designerinfo.ticket", "0");    // reset
			}
			finally
			{
				Log.Info("Designer updated: {0}{1:D} changes", progress, updates);
			}
		}

		void MergeTranslations(DataTable translations)
		{
			if (translations == null || translations.Rows.Count < 1)
				return;

            var crypto = Session.Current.DesignerCrypto;
			// With no translation file yet, the received table is saved as is, with no merge.
			if (FileManager.BlobExists(null, MitaDexManager.TRANSLATION_DATA) == false) 
			{
				// only new data
				AppData.MitaDex.SaveEncryptedDataTable(translations, MitaDexManager.TRANSLATION_DATA, crypto);
				return;
			}

			using (var existing = AppData.MitaDex.ReadEncryptedDataTable(MitaDexManager.TRANSLATION_DATA, crypto))
			{
				// Rows are matched on the Id and Key columns; the file is rewritten only if the
				// merge reports a change.
				if (existing.MergeTable(translations, new[] { "Id", "Key" }) > 0)
				{
					Log.InfoWithCategory("Locale", "Received {0} updates to system translations.");
					AppData.MitaDex.SaveEncryptedDataTable(existing, MitaDexManager.TRANSLATION_DATA, crypto);
				}
			}
		}

		void HandleLoginFailed(Exception ex = null)
		{
			if (ex != null)
				Log.Error(ex);
			else
				Log.Warning("Failed to authenticate user");

			if (LoginFailed != null)
				LoginFailed(this, EventArgs.Empty);
		}
	}
}
