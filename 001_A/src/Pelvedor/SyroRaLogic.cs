/*
 * Signs a user in, either against the SyroRa client or from data cached on the device, loads that
 * user's application list, and keeps downloaded app content and logical names in step with the
 * server. Both Login overloads try three sources in turn: the current session user, then the
 * offline AMUser.Current with its cached application table plus a queued background refresh, and
 * finally network authentication through LoadUser and LoadNewApplicationInfos. Shared state lives
 * in UserSession.Current.User, AMUser.Current and per-user update ids kept in PelvedorApp
 * settings. Cache paths are built from the session user's Id, so that user must be set before any
 * application table is read. Content refresh runs as queued work that only starts while
 * AppServices reports being online.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using DataModel;

    /// <summary>
    /// Holds no user state of its own: every login result is written into UserSession.Current and
    /// AMUser.Current, which other code reads afterwards.
    /// </summary>
    internal sealed class SyroRaLogic
    {
        #region Member Variables

        /// <summary>
        /// Resolved once in the constructor and used only by UpdateAppContents to merge fresh
        /// server content into the local content set.
        /// </summary>
        private readonly AMContentProvider _ContentProvider;

        /// <summary>
        /// Backing delegate for ContentLoaded; OnContentLoaded invokes it, and that method is
        /// reached only when a server reply carries an empty idUser.
        /// </summary>
        private EventHandler _contentloaded;

        #endregion

        #region Constructors

        /// <summary>
        /// The client is kept for every Authenticate, RequestApplications and RequestAppsContents
        /// call, so it must not be null before any login or update runs.
        /// </summary>
        public SyroRaLogic(SyroRa client)
        {
            Client = client;
            // The provider is resolved from the service container at construction time, so
            // AMContentProvider must already be registered when this object is created.
            _ContentProvider = ServiceContainer.Current.Resolve<AMContentProvider>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Client, this instance relies on.
        /// </summary>
        /// <value>The client this instance relies on.</value>
        internal SyroRa Client { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Is fired whenever loading a user did not succeed.
        /// </summary>
        internal event EventHandler ContentLoaded
        {
            // Plain delegate combination with no locking, so handlers added or removed from
            // several threads at once can race with each other.
            add { _contentloaded += value; }
            remove { _contentloaded -= value; }
        }

        #endregion

        #region Logic

        /// <summary>
        /// Logins with the specified email and password.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <param name="progress">a callback to report work progress.</param>
        internal bool Login(string email, string password, ProgressCallback progress = null)
        {
            // Empty credentials fail at once, without touching the session, the cache or the
            // network.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                Logger.Log(@"Email or Password missing.");
                return default(bool);
            }

            // Fast path: if the session already holds this user, matched by email ignoring case
            // and by exact password, and its applications are already loaded, the method succeeds
            // with no I/O at all.
            var user = UserSession.Current.User;

            if (user != null)
            {
                if (!string.IsNullOrEmpty(user.EmailAddress))
                {
                    if (user.EmailAddress.Equals(email, StringComparison.OrdinalIgnoreCase))
                    {
                        if (user.Password == password)
                        {
                            if (user.Applications != null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Any exception from the cache, the settings or the network, including ones rethrown
            // by LoadUser, is logged here and makes the method return false.
            try
            {
                // Offline path: AMUser.Current is the last user built by a LoadUser variant. If
                // the credentials match it, the cached application table is used straight away and
                // a network reload is queued to replace it later.
                if ((AMUser.Current.EmailAddress ?? string.Empty).Equals(email, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (AMUser.Current.Password == password)
                    {
                        UserSession.Current.User = AMUser.Current;
                        // LoadLocalApplicationInfos builds its path from
                        // UserSession.Current.User.Id, which is why the session user is assigned
                        // on the line before.
                        var offlineApps = this.LoadLocalApplicationInfos();
                        if (offlineApps != null)
                        {
                            UserSession.Current.User.Applications = offlineApps;
                            // Background refresh. LoadPelveDorApplicationInfos replaces the
                            // session user when authentication succeeds, so the applications are
                            // set on that new object, and only when the server returned a list.
                            AppServices.MitaDex.QueueWork((p, state) =>
                            {
                                var apps = this.LoadPelveDorApplicationInfos(email, password);
                                if (apps != null)
                                {
                                    UserSession.Current.User.Applications = apps;
                                }
                            }, null, null, 1, 0);
                            // This return happens whether or not the queued network refresh later
                            // succeeds, so a user who matches the cached data is signed in even
                            // while offline.
                            this.RequestAppsContentUpdate();
                            return true;
                        }
                    }
                }

                // Same email but a different password: the stored LastOnlineLogin value for this
                // user is cleared, so the network attempt below does not send the old update id to
                // RequestApplications.
                if ((AMUser.Current.EmailAddress ?? string.Empty).Equals(email, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (AMUser.Current.Password != password)
                    {
                        if (AMUser.Current.Id != Guid.Empty)
                        {
                            Logger.Trace("User logged in with wrong credentials while in Offline Mode, try to login over network.");
                            // The key matches the cachePath key that LoadNewApplicationInfos
                            // builds, e.g. "LastOnlineLogin" followed by the user's Guid.
                            var lastLoginKey = string.Format(@"LastOnlineLogin{0}", AMUser.Current.Id);
                            PelvedorApp.SetSetting(lastLoginKey, "");
                        }
                    }
                }


                // Network path. A null result means authentication failed or no application list
                // could be loaded, and the method falls through to return false.
                var tmp = this.LoadPelveDorApplicationInfos(email, password);
                if (tmp != null)
                {
                    // LoadPelveDorApplicationInfos has already replaced UserSession.Current.User
                    // with the freshly authenticated user, so this assigns to that new object.
                    UserSession.Current.User.Applications = tmp;
                    this.RequestAppsContentUpdate();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Logins with the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="progress">a callback to report work progress.</param>
        internal bool Login(string id, ProgressCallback progress = null)
        {
            // Guid-based login for users with no email or password. Null, empty and unparsable ids
            // all fail with the same log text.
            if (string.IsNullOrEmpty(id))
            {
                Logger.Log("Login: userid was null or empty.");
                return default(bool);
            }

            var userid = Guid.Empty;
            if (!Guid.TryParse(id, out userid))
            {
                Logger.Log("Login: userid was null or empty.");
                return default(bool);
            }

            // Fast path: the session user already has this Id and a loaded application list.
            var user = UserSession.Current.User;

            if (user != null)
            {
                if (user.Id.Equals(userid))
                {
                    if (user.Applications != null)
                    {
                        return true;
                    }
                }
            }

            try
            {
                // Offline path by id alone: no password check is made, because only the Guid has
                // to match AMUser.Current.
                if (AMUser.Current.Id == userid)
                {
                    UserSession.Current.User = AMUser.Current;
                    var offlineApps = this.LoadLocalApplicationInfos();
                    if (offlineApps != null)
                    {
                        UserSession.Current.User.Applications = offlineApps;
                        // Same queued reload as in the email overload, but it authenticates with
                        // the Guid.
                        AppServices.MitaDex.QueueWork((p, state) =>
                        {
                            var apps = this.LoadPelveDorApplicationInfos(userid);
                            if (apps != null)
                            {
                                UserSession.Current.User.Applications = apps;
                            }
                        }, null, null, 1, 0);
                        this.RequestAppsContentUpdate();
                        return true;
                    }
                }

                // When the offline path fails or has no cached applications, the user is
                // authenticated again over the network by id.
                var tmp = this.LoadPelveDorApplicationInfos(userid);
                if (tmp != null)
                {
                    // The Guid overload of LoadPelveDorApplicationInfos has already set
                    // UserSession.Current.User to the freshly loaded user, so this assigns to that
                    // new object.
                    UserSession.Current.User.Applications = tmp;
                    this.RequestAppsContentUpdate();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return default(bool);
        }

        /// <summary>
        /// Queues an update of the app contents, if updates are possible.
        /// </summary>
        private void RequestAppsContentUpdate()
        {
            // When offline nothing is queued, and cached content stays as it is until a later
            // login while online.
            if (AppServices.IsOnline)
            {
                // The queued callback acts only when UserSession.Current.User is null. After a
                // successful Login the session user is set, so in that case it does nothing.
                AppServices.MitaDex.QueueWork(requestAppsContentGUIDCallback, null, null, 1, 0);
            }
        }

        /// <summary>
        /// Determines whether an id is available or not.
        /// </summary>
        /// <returns><c>true</c> if the specified id is available; otherwise, <c>false</c>.</returns>
        internal bool IsLocallyAvailable(string id)
        {
            // A null or malformed id yields false before any authentication is attempted.
            var guid = Guid.Empty;
            if (!Guid.TryParse(id, out guid))
            {
                Logger.Log("IsLocallyAvailable: Could not Parse \"{0}\" as a valid user id.", id ?? "[null].");
                return default(bool);
            }

            // Despite its name, LoadLocalUser still calls Client.Authenticate. On success it
            // assigns AMUser.Current to the user it returns, so the comparison below checks that
            // object against itself. When it returns null, the comparison is against whatever
            // AMUser.Current held before.
            var localUser = this.LoadLocalUser(guid);
            return AMUser.Current == localUser;
        }

        /// <summary>
        /// Loads the cached application infos of the current user.
        /// </summary>
        /// <returns>List&lt;AMApplicationInfo&gt;.</returns>
        private List<ApplicationInfo> LoadLocalApplicationInfos()
        {
            // The path depends on the session user, so this must not run before
            // UserSession.Current.User is assigned, or reading Id would throw.
            var path = string.Format(@"User/{0}/Applications", UserSession.Current.User.Id, ContentWorker.ApplicationsFolder);
            var table = this.GetCachedTableFromPath(path);
            if (table != null)
            {
                // Returns null when nothing is cached, which the Login overloads treat as "no
                // offline path, go to the network".
                return DataTableHelper.ToList<ApplicationInfo>(table, null);
            }

            return null;
        }

        /// <summary>
        /// Gets the cached data table from a path and returns it.
        /// </summary>
        /// <returns>The cached data table from path.</returns>
        /// <param name="path">The path to the object.</param>
        private DataTable GetCachedTableFromPath(string path)
        {
            // Checking that the cache entry exists first avoids a load that is known to fail. A
            // missing entry and a failed load both yield null.
            if (!ContentCache.Exists(null, path))
            {
                return null;
            }

            try
            {
                // The table is loaded for the current session user, so the caller must have set
                // that user first.
                var app_list = AppServices.MitaDex.LoadTable(path, UserSession.Current.User, null);
                return app_list;
            }
            catch
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Loads the application infos.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <returns>List&lt;AMApplicationInfo&gt;.</returns>
        internal List<ApplicationInfo> LoadPelveDorApplicationInfos(string email, string password)
        {
            // Authentication, assignment of the session user and the application download run in
            // this order. If LoadUser throws, the exception reaches the caller unchanged.
            return this.LoadPelveDorApplicationInfos(this.LoadUser(email, password));
        }

        /// <summary>
        /// Loads the application infos.
        /// </summary>
        internal List<ApplicationInfo> LoadPelveDorApplicationInfos(Guid id)
        {
            return this.LoadPelveDorApplicationInfos(this.LoadUser(id));
        }

        /// <summary>
        /// Loads the application infos.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>List&lt;AMApplicationInfo&gt;.</returns>
        private List<ApplicationInfo> LoadPelveDorApplicationInfos(AMUser user)
        {
            // A null user means authentication failed. In that case the session user is left
            // untouched and no applications are loaded.
            if (user != null)
            {
                // LoadNewApplicationInfos reads the user from UserSession.Current rather than from
                // a parameter, so it has to be assigned here before the call.
                UserSession.Current.User = user;
                return LoadNewApplicationInfos();
            }

            return null;
        }

        /// <summary>
        /// Loads the AMUser with the specified username and password
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        private AMUser LoadUser(string email, string password)
        {
            try
            {
                // Note the argument order: password first, then email, then the device id.
                using (var ds = Client.Authenticate(password, email, PelvedorApp.DeviceID))
                {
                    if (ds != null)
                    {
                        // The reply must contain a table named "table". Without it the using block
                        // is left and the method returns null at the end, without raising
                        // ContentLoaded.
                        if (ds.Tables.Contains(@"table"))
                        {
                            using (var tbl = ds.Tables[@"table"])
                            {
                                var r = DataConverter.FirstRow(tbl);
                                var userId = DataConverter.ConvertToGuid(r[@"idUser"]);
                                // An empty idUser marks a rejected login: ContentLoaded is raised
                                // and null is returned, which makes the Login overloads return
                                // false.
                                if (userId == Guid.Empty)
                                {
                                    var res = DataConverter.ConvertToInt(r[@"result"]);
                                    OnContentLoaded();
                                    return null;
                                }

                                // A new AMUser replaces AMUser.Current, which holds the
                                // credentials checked by the offline path of the next Login call.
                                AMUser.Current = new AMUser(userId, email, password);
                                // Flags are read through GetValue by column name from the first
                                // row. IsReviewUser later decides which branch
                                // LoadNewApplicationInfos takes.
                                AMUser.Current.LiveViewAutoConnect = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"LiveViewAutoConnect" }));
                                AMUser.Current.LiveViewEnabled = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"LiveViewEnabled" }));
                                AMUser.Current.IsDemoUser = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"IsDemoUser" }));
                                AMUser.Current.IsPelvedorUser = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"IsPelvedorUser" }));
                                AMUser.Current.IsPelvedorSupporter = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"IsPelvedorSupporter" }));
                                AMUser.Current.IsReviewUser = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"IsReviewUser" }));
                                return AMUser.Current;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Rethrows unchanged, so network or parsing errors propagate to the catch in Login
                // rather than being turned into a null result.
                throw;
            }

            return null;
        }

        /// <summary>
        /// Loads the AMUser with the specified user id
        /// </summary>
        /// <param name="id">The id of the user.</param>
        private AMUser LoadUser(Guid id)
        {
            try
            {
                // Authenticates by id alone, with no email or password.
                using (var ds = Client.Authenticate(id, PelvedorApp.DeviceID))
                {
                    if (ds != null)
                    {
                        if (ds.Tables.Contains(@"table"))
                        {
                            using (var tbl = ds.Tables[@"table"])
                            {
                                var r = DataConverter.FirstRow(tbl);
                                var userId = DataConverter.ConvertToGuid(r[@"idUser"]);
                                if (userId == Guid.Empty)
                                {
                                    OnContentLoaded();
                                    return null;
                                }

                                // The user is built from the requested id with empty credentials,
                                // so a later email login cannot match it offline. Only the two
                                // LiveView flags are read from the reply, and the type is set to
                                // Custom.
                                AMUser.Current = new AMUser(id, string.Empty, string.Empty);
                                AMUser.Current.LiveViewEnabled = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"LiveViewEnabled" }));
                                AMUser.Current.LiveViewAutoConnect = DataConverter.ConvertToBool(DataConverter.GetValue(r, new[] { @"LiveViewAutoConnect" }));
                                AMUser.Current.UserType = EUserType.Custom;
                                return AMUser.Current;
                            }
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
        /// Builds an offline-typed user after the same id-based authentication as LoadUser(Guid).
        /// IsLocallyAvailable is its only caller.
        /// </summary>
        private AMUser LoadLocalUser(Guid id)
        {
            try
            {
                using (var ds = Client.Authenticate(id, PelvedorApp.DeviceID))
                {
                    if (ds != null)
                    {
                        if (ds.Tables.Contains(@"table"))
                        {
                            using (var tbl = ds.Tables[@"table"])
                            {
                                var r = DataConverter.FirstRow(tbl);
                                var userId = DataConverter.ConvertToGuid(r[@"idUser"]);
                                if (userId == Guid.Empty)
                                {
                                    OnContentLoaded();
                                    return null;
                                }

                                // LiveView is always disabled and the user type set to Offline,
                                // whatever the reply contains.
                                AMUser.Current = new AMUser(id, string.Empty, string.Empty)
                                {
                                    LiveViewEnabled = false,
                                    UserType = EUserType.Offline
                                };

                                return AMUser.Current;
                            }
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
        /// Loads the new application infos.
        /// </summary>
        /// <returns>List&lt;ApplicationInfo&gt;.</returns>
        private List<ApplicationInfo> LoadNewApplicationInfos()
        {
            // newApps counts changed rows and gates saving the table to the cache. appList stays
            // null when neither the server nor the cache supplies data.
            var newApps = 0;
            List<ApplicationInfo> appList = null;
            var user = UserSession.Current.User;
            if (user == null)
            {
                return null;
            }

            // Settings key holding this user's last update id; Login clears it on a password
            // mismatch.
            var cachePath = string.Format(@"LastOnlineLogin{0}", user.Id);
            var appPath = string.Format(@"User/{0}/Applications", UserSession.Current.User.Id, ContentWorker.ApplicationsFolder);

            // The stored id is sent with the request; when the key is empty or cleared, the value
            // returned by ConvertToUInt64 for "" is sent instead.
            var uid = DataConverter.ConvertToUInt64(PelvedorApp.GetSetting(cachePath, ""));

            Logger.Trace("Login", @"Loading new application infos from path: {0}.", user.Id, uid);

            // The reply must hold both a "table" status table and an "application" table. If
            // either is missing, the method falls back to the cached table at the end.
            var set = Client.RequestApplications(user.Id, uid, false);

            if (set != null)
            {
                if (set.Tables.Contains(@"table"))
                {
                    if (set.Tables.Contains(@"application"))
                    {
                        // A cached table is merged with the server rows, keeping earlier
                        // applications when the server sends only changes.
                        var tbl = this.GetCachedTableFromPath(appPath);
                        Logger.Trace("Cache", @"New: Apps: {0}", tbl == null ? 0 : tbl.Rows.Count);

                        if (tbl != null)
                        {
                            newApps = DataTableHelper.Merge(tbl, set.Tables[@"application"]);
                        }
                        else
                        {
                            // With no cache, the server table is used directly and every row
                            // counts as new; for example, 4 rows give newApps = 4, and the table
                            // is then saved at the end.
                            tbl = set.Tables[@"application"];
                            newApps = tbl.Rows.Count;
                        }

                        appList = DataTableHelper.ToList<ApplicationInfo>(tbl, null);

                        // Review users get an application opened at once: the first owned non-demo
                        // app, otherwise the first in the list. This branch returns before the
                        // update id or the cache is saved.
                        if (AMUser.Current.IsReviewUser)
                        {
                            if (appList.Count > 0)
                            {
                                var app = appList.FirstOrDefault(IsOwnedNonDemo)
                                          ?? appList.FirstOrDefault();
                                ApplicationLoader.LoadApplicationAsync(app, false, false);
                                return appList;
                            }
                        }

                        // "result" and "uidUpToDate" are read from the status table. The new id is
                        // stored only when the counts agree.
                        var res = DataConverter.ConvertToInt(DataConverter.GetValue(set, @"table", @"result"));
                        var newuid = DataConverter.ConvertToUInt64(DataConverter.GetValue(set, @"table", @"uidUpToDate"));

                        // "result" holds the app count the server expects. On a mismatch the
                        // stored id and the cache are cleared, and the method recurses to fetch a
                        // full list, unless a full list was already requested in this call.
                        if (res != appList.Count)
                        {
                            Logger.Info(
                                @"Server sent update. Response contained {0} apps. Update existing table... Should now contain {1} apps.",
                                appList.Count, res, uid, newuid);
                            PelvedorApp.SetSetting(cachePath, DataConverter.ConvertToUInt64(0).ToString());
                            ContentCache.Delete(Path.Combine(PelvedorApp.CacheFolder, appPath));
                            return uid != 0 ? this.LoadNewApplicationInfos() : appList;
                        }

                        // Storing the new id means the next request sends it, so the server can
                        // reply with changes relative to it.
                        PelvedorApp.SetSetting(cachePath, newuid.ToString());

                        // The table is written to the cache only when Merge reported changes or
                        // the table came fresh from the server.
                        if (newApps > 0)
                        {
                            Logger.Info(@"New Apps: {0}", newApps);
                            AppServices.MitaDex.SaveTable(tbl, appPath, UserSession.Current.User, null);
                        }

                        return appList;
                    }
                }
            }

            // Fallback when the server reply is null or lacks the expected tables: whatever is
            // cached is returned, or null.
            var dt = GetCachedTableFromPath(appPath);
            if (dt != null)
                appList = DataTableHelper.ToList<ApplicationInfo>(dt, null);

            return appList;
        }

        internal void UpdateAppContents()
        {
            // requestedIDs collects tags for the final log line. For example, with local content
            // and logical names present it becomes "[status][logicalname][content]", and n holds
            // the merge count.
            string requestedIDs = string.Empty;
            int n = 0;

            try
            {
                // Last content update id stored in settings, sent to RequestAppsContents.
                var ss = DataConverter.ConvertToUInt64(PelvedorApp.GetSetting(@"requestAppsContentsGuid", ""));

                try
                {
                    // Without local content the id is reset to 0, so the request is made from
                    // scratch rather than relative to a stored id.
                    var set_local = LoadContent(ContentWorker.ContentPath);
                    if (set_local == null)
                    {
                        ss = 0;
                    }

                    var set_online = Client.RequestAppsContents(ss);
                    // A null or empty reply ends the update and leaves both the settings and the
                    // local content unchanged.
                    if (set_online == null || set_online.Tables.Count == 0)
                    {
                        Logger.Log("Content", "requestAppsContents: The data protocol did not have a table, nothing to do. Just log this request... ssCache variable: {0}.", ss);
                        return;
                    }

                    if (set_local != null)
                    {
                        if (!set_online.Tables.Contains(@"table"))
                        {
                            Logger.Log("requestAppsContents Error: Datatable \"table\" does not exist in set, could not perform update!");
                            return;
                        }

                        // The status table holds the new update id in its first row. It is stored,
                        // then removed so that it does not take part in the content merge.
                        using (var dtstatus = set_online.Tables[@"table"])
                        {
                            PelvedorApp.SetSetting(@"requestAppsContentsGuid", DataConverter.ConvertToUInt64(dtstatus.Rows[0][@"uidUpToDate"]).ToString());
                            set_online.Tables.Remove(dtstatus);
                            requestedIDs += @"[status]";
                        }

                        // Logical names are handled on their own and removed from the set before
                        // merging, so they never end up in the content data set.
                        if (set_online.Tables.Contains(@"logicalname"))
                        {
                            requestedIDs += @"[logicalname]";
                            Logger.Trace("Content", @"Updating logic strings");
                            this.UpdateLogicalnames(set_online.Tables[@"logicalname"]);
                            set_online.Tables.Remove(@"logicalname");
                        }

                        // Merge returns the number of changes. n stays 0 when nothing changed, and
                        // then nothing is saved.
                        n += this._ContentProvider.Merge(set_local, set_online);
                    }
                    else
                    {
                        if (set_online.Tables.Contains(@"logicalname"))
                        {
                            requestedIDs += @"[logicalname]";
                            Logger.Trace("Content", @"Updating logic strings");
                            this.UpdateLogicalnames(set_online.Tables[@"logicalname"]);
                            set_online.Tables.Remove(@"logicalname");
                        }

                        // With no local content, the downloaded set becomes the local content as a
                        // whole, and n = 1 forces the save below.
                        set_local = set_online;
                        ++n;
                    }

                    set_online.Dispose();

                    if (n > 0)
                    {
                        requestedIDs += @"[content]";
                        // The saved content also produces a new AppContentUser built from that
                        // set, which replaces the session user.
                        var pelvedorUser = new AppContentUser();
                        pelvedorUser.InitFromDataSet(set_local);
                        UserSession.Current.User = pelvedorUser;
                        AppServices.MitaDex.SaveDataSet(set_local, ContentWorker.ContentPath, UserSession.Current.ContentOwner, null);
                        set_local.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    // On any failure the stored update id is cleared, so the next update does not
                    // reuse it.
                    PelvedorApp.SetSetting(@"requestAppsContentsGuid", "");
                }
            }
            finally
            {
                // Runs on every exit, including the early returns, so each attempt is logged with
                // its tags and count.
                Logger.Info(@"requestAppsContents finished: {0} ({1})", requestedIDs, n);
            }
        }

        private DataSet LoadContent(string path)
        {
            // Loads for UserSession.Current.ContentOwner rather than for the session user itself.
            return AppServices.MitaDex.LoadDataSet(path, UserSession.Current.ContentOwner, null);
        }

        /// <summary>
        /// Synchronizes logical names to the local content.
        /// </summary>
        /// <param name="dataTable">Logical names: column id and name</param>
        private void UpdateLogicalnames(DataTable dataTable)
        {
            // An empty or null table leaves the stored logical names untouched.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                return;
            }

            var u = UserSession.Current.ContentOwner;
            // With no cached file, the incoming table is saved as it is, without merging.
            if (!ContentCache.Exists(null, ContentWorker.LogicalNamesPath))
            {
                AppServices.MitaDex.SaveTable(dataTable, ContentWorker.LogicalNamesPath, u, null);
                return;
            }

            using (var dt = AppServices.MitaDex.LoadTable(ContentWorker.LogicalNamesPath, u, null))
            {
                // The merge is given the id and name columns, and the table is saved only when the
                // merge reports at least one change.
                var count = DataTableHelper.Merge(dt, dataTable, new[] { @"id", @"name" }, new string[0]);
                if (count > 0)
                {
                    Logger.Trace("LogicalNames", @"Logic names changed");
                    AppServices.MitaDex.SaveTable(dt, ContentWorker.LogicalNamesPath, u, null);
                }
            }
        }

        /// <summary>
        /// Every caller in this class passes no exception and calls this when the server returns an
        /// empty idUser, so the event signals a failed user load.
        /// </summary>
        private void OnContentLoaded(Exception ex = null)
        {
            if (ex != null)
            {
                Logger.Error(ex);
            }
            else
            {
                Logger.Log(@"ContentLoaded");
            }

            if (_contentloaded != null)
            {
                _contentloaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Queued by RequestAppsContentUpdate. It only acts when no session user exists: it first
        /// restores an AppContentUser from the cached content set, if there is one, then runs
        /// UpdateAppContents.
        /// </summary>
        private void requestAppsContentGUIDCallback(ProgressCallback progress, object state)
        {
            var user = UserSession.Current.User;
            if (user == null)
            {
                var set = this.LoadContent(ContentWorker.ContentPath);
                if (set != null)
                {
                    var contentUser = new AppContentUser();
                    contentUser.InitFromDataSet(set);
                    UserSession.Current.User = contentUser;

                    set.Dispose();
                }

                this.UpdateAppContents();
            }
        }

        #endregion

        /// <summary>
        /// Used by the review-user branch to prefer an owned application that is not a demo. Apps
        /// the user does not own never match.
        /// </summary>
        private static bool IsOwnedNonDemo(ApplicationInfo a)
        {
            if (a.IsOwner)
            {
                return !a.IsDemo;
            }

            return false;
        }
    }
}
