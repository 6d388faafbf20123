/*
 * Signs a user in, either by email address and password or by user id, and loads that user's
 * application list. It tries three sources in order: the user already held in memory, a cached
 * list for AMUser.Current with a background refresh, and finally a server fetch that replaces
 * AMUser.Current. The server application list is reconciled with a per-user version setting and a
 * cache file keyed by user id, and is rebuilt from scratch when the counts disagree. After each
 * successful sign-in, user data is synced on a worker. PlainWSItem and TokenWSItem wrap a CLI
 * source; TokenWSItem also fetches an authorization token through a shared static cache, at most
 * once per ten seconds, and raises TokenReceived or TokenFailed.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Web;

    using Newtonsoft.Json;

    using Pelvedor;
    using Pelvedor.DataModel;

    /// <summary>
    /// Shares AMUser.Current and CVI.D.D with the rest of the program: the fetch methods replace
    /// AMUser.Current, and the load methods assign CVI.D.D and its Applications.
    /// </summary>
    internal sealed class UserApplicationsService {
        /// <summary>
        /// Resolved once per instance in the constructor. SynchronizeUserData uses it to merge the
        /// server user-data set into the cached one, and adds the count it returns to the change
        /// counter that decides whether anything is saved.
        /// </summary>
        private readonly UVI _dataSetMerger;
        private XHU _client;

        public UserApplicationsService(XHU client) {
            Client = client;
            this._dataSetMerger = Pelvedor.IoC.ServiceLocator.Default.Resolve<UVI>();
        }

        internal XHU Client {
            get {
                return _client;
            }
            private set {
                _client = value;
            }
        }

        /// <summary>
        /// Raised from OnAuthenticationFailed when a server reply carries an empty user id. A
        /// missing reply or a missing table returns null without raising it.
        /// </summary>
        internal event EventHandler AuthenticationFailed;

        /// <summary>
        /// Returns true once the matching user has a non-null application list. A user already in
        /// CVI.D.D whose email matches (ordinal, case-insensitive) and whose password matches
        /// exactly short-circuits with no I/O. The progress argument is not read.
        /// </summary>
        internal bool SignIn(string emailAddress, string password, ProgressCallback progress = null) {
            List<ApplicationInfo> list;

            // Empty credentials fail before any shared state is touched.
            if (string.IsNullOrEmpty(emailAddress) || string.IsNullOrEmpty(password)) {
                ZWI.C(WEB.U(248984));
                return false;
            }

            AMUser user = CVI.D.D;
            if (user != null) {
                if (!string.IsNullOrEmpty(user.EmailAddress)) {
                    if (user.EmailAddress.Equals(emailAddress, StringComparison.OrdinalIgnoreCase)) {
                        if (user.Password == password) {
                            if (user.Applications != null) {
                                return true;
                            }
                        }
                    }
                }
            }
            try {
                // The ?? lets a current user with no email compare as an empty string instead of
                // throwing. This check uses invariant-culture case folding, while the in-memory
                // check above uses ordinal.
                if ((AMUser.Current.EmailAddress ?? string.Empty).Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase)) {
                    if (AMUser.Current.Password == password) {
                        CVI.D.D = AMUser.Current;
                        // The cached list is returned at once. The queued worker then reloads from
                        // the server and replaces Applications only when the reload is non-null,
                        // so a failed refresh keeps the cached list.
                        list = LoadCachedApplications();
                        if (list != null) {
                            CVI.D.D.Applications = list;
                            SBI worker = AJI.MitaDex;
                            worker.BI(new YCU.KCU((callback, state) => {
                                List<ApplicationInfo> refreshed = LoadApplications(emailAddress, password);
                                if (refreshed != null) {
                                    CVI.D.D.Applications = refreshed;
                                }
                            }), null, null, 1, 0);
                            ScheduleUserDataSync();
                            return true;
                        }
                    }
                }
                // Same email but a changed password: when the current user has a real id, the
                // per-user version setting is reset to the same default that
                // SynchronizeApplications reads when nothing is stored, before the server is asked
                // again.
                if ((AMUser.Current.EmailAddress ?? string.Empty).Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase)) {
                    if (AMUser.Current.Password != password) {
                        if (AMUser.Current.Id != Guid.Empty) {
                            ZWI.NU(WEB.U(249063));
                            string versionKey = string.Format(WEB.U(249209), AMUser.Current.Id);
                            USI.KU(versionKey, WEB.U(331));
                        }
                    }
                }
                // This path goes through FetchUser, so AMUser.Current is replaced by the server's
                // user on success.
                list = LoadApplications(emailAddress, password);
                if (list != null) {
                    CVI.D.D.Applications = list;
                    ScheduleUserDataSync();
                    return true;
                }
            }
            catch (Exception error) {
                ZWI.H(error);
            }

            return false;
        }

        /// <summary>
        /// Follows the same three stages as SignIn, keyed only by a parsed Guid with no password
        /// check. An empty string and an unparsable id both log the same message and return false.
        /// </summary>
        internal bool SignInWithUserId(string userId, ProgressCallback progress = null) {
            Guid id;
            AMUser user;
            List<ApplicationInfo> list;

            if (string.IsNullOrEmpty(userId)) {
                ZWI.C(WEB.U(248984));
                return false;
            }

            id = Guid.Empty;
            if (!Guid.TryParse(userId, out id)) {
                ZWI.C(WEB.U(248984));
                return false;
            }

            user = CVI.D.D;
            if (user != null) {
                // The fast path needs the in-memory user to have the same id and an already loaded
                // application list.
                if (user.Id.Equals(id)) {
                    if (user.Applications != null) {
                        return true;
                    }
                }
            }

            try {
                if (AMUser.Current.Id == id) {
                    CVI.D.D = AMUser.Current;
                    list = LoadCachedApplications();
                    if (list != null) {
                        CVI.D.D.Applications = list;
                        SBI worker = AJI.MitaDex;
                        worker.BI(new YCU.KCU((callback, state) => {
                            List<ApplicationInfo> refreshed = LoadApplications(id);
                            if (refreshed != null) {
                                CVI.D.D.Applications = refreshed;
                            }
                        }), null, null, 1, 0);
                        ScheduleUserDataSync();
                        return true;
                    }
                }

                list = LoadApplications(id);
                if (list != null) {
                    CVI.D.D.Applications = list;
                    ScheduleUserDataSync();
                    return true;
                }
            }
            catch (Exception error) {
                ZWI.H(error);
            }

            return false;
        }

        /// <summary>
        /// Called after every successful sign-in. It queues SyncUserData only when AJI.JU is true;
        /// otherwise user data is left alone.
        /// </summary>
        private void ScheduleUserDataSync() {
            if (AJI.JU) {
                SBI worker = AJI.MitaDex;
                worker.BI(new YCU.KCU(SyncUserData), null, null, 1, 0);
            }
        }

        internal List<ApplicationInfo> LoadApplications(string emailAddress, string password) {
            return this.LoadApplications(FetchUser(emailAddress, password));
        }

        internal List<ApplicationInfo> LoadApplications(Guid userId) {
            return this.LoadApplications(FetchUser(userId));
        }

        /// <summary>
        /// A null user means the fetch failed or was rejected, and it propagates as a null list,
        /// which makes the sign-in methods return false. Otherwise the fetched user becomes CVI.D.D
        /// before SynchronizeApplications reads it.
        /// </summary>
        private List<ApplicationInfo> LoadApplications(AMUser user) {
            if (user != null) {
                CVI.D.D = user;
                return SynchronizeApplications();
            }

            return null;
        }

        /// <summary>
        /// Asks the client with password, email and device id, then reads the first row of one
        /// named table. An empty id in that row raises AuthenticationFailed and returns null. A
        /// null data set or a missing table returns null with no event.
        /// </summary>
        private AMUser FetchUser(string emailAddress, string password) {
            try {
                using (DataSet dataSet = Client.I(password, emailAddress, USI.DeviceID)) {
                    if (dataSet != null) {
                        if (dataSet.Tables.Contains(WEB.U(107034))) {
                            using (DataTable dataTable = dataSet.Tables[WEB.U(107034)]) {
                                DataRow dataRow = ZRI.Y(dataTable);
                                Guid guid = ZRI.ams(dataRow[WEB.U(183923)]);
                                if (guid == Guid.Empty) {
                                    OnAuthenticationFailed(null);
                                    return null;
                                }
                                // AMUser.Current is replaced before the five flags are copied from
                                // the row, so callers comparing references see the new instance.
                                AMUser.Current = new AMUser(guid, emailAddress, password);
                                AMUser current = AMUser.Current;
                                object autoConnect = ZRI.Y(dataRow, WEB.U(249283));
                                current.LiveViewAutoConnect = ZRI.T(autoConnect);
                                AMUser current2 = AMUser.Current;
                                object liveViewEnabled = ZRI.Y(dataRow, WEB.U(249322));
                                current2.LiveViewEnabled = ZRI.T(liveViewEnabled);
                                AMUser current3 = AMUser.Current;
                                object isDemoUser = ZRI.Y(dataRow, WEB.U(249353));
                                current3.IsDemoUser = ZRI.T(isDemoUser);
                                AMUser current4 = AMUser.Current;
                                object isPelvedorUser = ZRI.Y(dataRow, WEB.U(249374));
                                current4.IsPelvedorUser = ZRI.T(isPelvedorUser);
                                AMUser current5 = AMUser.Current;
                                object isPelvedorSupporter = ZRI.Y(dataRow, WEB.U(249407));
                                current5.IsPelvedorSupporter = ZRI.T(isPelvedorSupporter);
                                return AMUser.Current;
                            }
                        }
                    }
                }
            }
            catch {
                throw;
            }

            return null;
        }

        /// <summary>
        /// Id-based variant. The new user keeps the passed id with empty email and password, copies
        /// only the two live-view flags, and is tagged GAI.U. The row's id serves only as the
        /// empty-id check.
        /// </summary>
        private AMUser FetchUser(Guid userId) {
            try {
                using (DataSet dataSet = Client.I(userId, USI.DeviceID)) {
                    if (dataSet != null) {
                        if (dataSet.Tables.Contains(WEB.U(107034))) {
                            using (DataTable dataTable = dataSet.Tables[WEB.U(107034)]) {
                                DataRow dataRow = ZRI.Y(dataTable);
                                Guid guid = ZRI.ams(dataRow[WEB.U(183923)]);
                                if (guid == Guid.Empty) {
                                    OnAuthenticationFailed(null);
                                    return null;
                                }
                                AMUser.Current = new AMUser(userId, string.Empty, string.Empty);
                                AMUser current = AMUser.Current;
                                object liveViewEnabled = ZRI.Y(dataRow, WEB.U(249322));
                                current.LiveViewEnabled = ZRI.T(liveViewEnabled);
                                AMUser current2 = AMUser.Current;
                                object autoConnect = ZRI.Y(dataRow, WEB.U(249283));
                                current2.LiveViewAutoConnect = ZRI.T(autoConnect);
                                AMUser.Current.UserType = GAI.U;
                                return AMUser.Current;
                            }
                        }
                    }
                }
            }
            catch {
                throw;
            }

            return null;
        }

        /// <summary>
        /// Uses the same server call as the id-based fetch, but reads no flags from the row. Live
        /// view is forced off and the user is tagged GAI.I.
        /// </summary>
        private AMUser FetchRestrictedUser(Guid userId) {
            try {
                using (DataSet dataSet = Client.I(userId, USI.DeviceID)) {
                    if (dataSet != null) {
                        if (dataSet.Tables.Contains(WEB.U(107034))) {
                            using (DataTable dataTable = dataSet.Tables[WEB.U(107034)]) {
                                DataRow dataRow = ZRI.Y(dataTable);
                                Guid guid = ZRI.ams(dataRow[WEB.U(183923)]);
                                if (guid == Guid.Empty) {
                                    OnAuthenticationFailed(null);
                                    return null;
                                }
                                AMUser.Current = new AMUser(userId, string.Empty, string.Empty);
                                AMUser.Current.LiveViewEnabled = false;
                                AMUser.Current.UserType = GAI.I;
                                return AMUser.Current;
                            }
                        }
                    }
                }
            }
            catch {
                throw;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the fetch produced a user that is still the same reference as
        /// AMUser.Current. An unparsable id is logged with the text, or a substitute string when it
        /// is null, and returns false.
        /// </summary>
        internal bool ActivateRestrictedUser(string userId) {
            Guid empty = Guid.Empty;
            if (!Guid.TryParse(userId, out empty)) {
                ZWI.C(WEB.U(249450), new object[] { userId ?? WEB.U(236114) });
                return false;
            }

            AMUser user = FetchRestrictedUser(empty);
            return user != null && ReferenceEquals(AMUser.Current, user);
        }

        /// <summary>
        /// The cache file name is built from the current user's id and SBI.ck_. It returns null
        /// when no table can be read, which makes the sign-in methods fall through to the server.
        /// </summary>
        private List<ApplicationInfo> LoadCachedApplications() {
            string cacheFile = string.Format(WEB.U(249533), CVI.D.D.Id, SBI.ck_);
            DataTable dataTable = LoadCachedTable(cacheFile);
            if (dataTable != null) {
                return OII.NU<ApplicationInfo>(dataTable, null);
            }
            return null;
        }

        /// <summary>
        /// A missing file and any read exception both yield null, so an unreadable cache is handled
        /// like an absent one.
        /// </summary>
        private DataTable LoadCachedTable(string fileName) {
            if (!DRI.amn((ApplicationInfo)null, fileName)) {
                return null;
            }

            try {
                return AJI.MitaDex.BI(fileName, CVI.D.D, (ApplicationInfo)null);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Sends the stored version to the server and expects a change set. When the reply holds
        /// both tables, the change set is merged into the cached table, where OII.UU reports the
        /// number of changed rows. With no cache, the server table is used whole, and every row
        /// counts as changed.
        /// </summary>
        private List<ApplicationInfo> SynchronizeApplications() {
            int changedRows = 0;
            List<ApplicationInfo> list = null;
            AMUser user = CVI.D.D;
            if (user == null) {
                return null;
            }

            string versionKey = string.Format(WEB.U(249209), user.Id);
            string cacheFile = string.Format(WEB.U(249533), CVI.D.D.Id, SBI.ck_);
            ulong localVersion = ZRI.amq(USI.YU(versionKey, WEB.U(331)));
            ZWI.NU(WEB.U(111761), WEB.U(249552), new object[] { user.Id, localVersion });
            DataSet response = Client.R(user.Id, localVersion, false);
            if (response != null) {
                if (response.Tables.Contains(WEB.U(107034))) {
                    if (response.Tables.Contains(WEB.U(249631))) {
                        DataTable applicationsTable = LoadCachedTable(cacheFile);
                        ZWI.NU(WEB.U(91197), WEB.U(249656), new object[] { applicationsTable == null ? 0 : applicationsTable.Rows.Count });
                        bool mergedFromCache = applicationsTable != null;
                        if (applicationsTable != null) {
                            changedRows = OII.UU(applicationsTable, response.Tables[WEB.U(249631)]);
                        } else {
                            applicationsTable = response.Tables[WEB.U(249631)];
                            changedRows = applicationsTable.Rows.Count;
                        }
                        list = OII.NU<ApplicationInfo>(applicationsTable, null);
                        // Review users get a pick: the first owned non-demo application, or else
                        // the first one. It is passed to VV.PB, and the method returns early,
                        // skipping the count check, the version update and the cache write.
                        if (AMUser.Current.IsReviewUser) {
                            if (list.Count > 0) {
                                ApplicationInfo application = list.FirstOrDefault(IsOwnedLiveApplication);
                                if (application == null) {
                                    application = list.FirstOrDefault();
                                }
                                VV.PB(application, false, false);
                                return list;
                            }
                        }
                        int serverCount = ZRI.amu(ZRI.Y(response, WEB.U(107034), WEB.U(249699)));
                        ulong serverVersion = ZRI.amq(ZRI.Y(response, WEB.U(107034), WEB.U(249716)));
                        // A count mismatch means the delta and the cache diverged. For example, a
                        // cache with 12 applications against 13 on the server clears the version
                        // setting and deletes the cache file, then recurses. The recursive pass
                        // has no cache, so mergedFromCache is false; if the cleared version also
                        // reads back as zero, the guard fails and recursion stops after one retry.
                        if (serverCount != list.Count && (mergedFromCache || localVersion != 0)) {
                            ZWI.IU(WEB.U(249735), new object[] { list.Count, serverCount, localVersion, serverVersion });
                            USI.KU(versionKey, ZRI.amq(0).ToString());
                            DRI.amp(Path.Combine(USI.CacheFolder, cacheFile));
                            return SynchronizeApplications();
                        }
                        // The server version is stored on every normal pass. The cache file is
                        // rewritten only when at least one row changed.
                        USI.KU(versionKey, serverVersion.ToString());
                        if (changedRows > 0) {
                            ZWI.IU(WEB.U(249840), new object[] { changedRows });
                            AJI.MitaDex.BI(applicationsTable, cacheFile, CVI.D.D, (ApplicationInfo)null);
                        }
                        return list;
                    }
                }
            }

            // Reached when the server reply is null or lacks either table. The cached list, or
            // null, is returned without touching the version setting.
            DataTable cachedTable = LoadCachedTable(cacheFile);
            if (cachedTable != null) {
                list = OII.NU<ApplicationInfo>(cachedTable, null);
            }
            return list;
        }

        private DataSet LoadCachedDataSet(string fileName) {
            return AJI.MitaDex.amb(fileName, CVI.D.Z, (ApplicationInfo)null);
        }

        /// <summary>
        /// Reads the stored user-data version. A missing cached set forces version 0, so the server
        /// is asked for the full set. An empty reply is logged and ends the sync, and the finally
        /// block always logs the accumulated step text and change count.
        /// </summary>
        internal void SynchronizeUserData() {
            string text = string.Empty;
            int num = 0;
            try {
                ulong version = ZRI.amq(USI.YU(WEB.U(249887), WEB.U(331)));
                try {
                    DataSet dataSet = LoadCachedDataSet(SBI.R);
                    if (dataSet == null) {
                        version = 0uL;
                    }

                    DataSet dataSet2 = Client.Q(version);
                    if (dataSet2 == null || dataSet2.Tables.Count == 0) {
                        ZWI.C(WEB.U(86512), WEB.U(249926), new object[] { version });
                        return;
                    }

                    if (dataSet != null) {
                        if (!dataSet2.Tables.Contains(WEB.U(107034))) {
                            ZWI.C(WEB.U(249991));
                            return;
                        }

                        // The version table is stored and then removed from the server set, so the
                        // merger below never sees it. The shared table is split off the same way
                        // and merged into its own file.
                        using (DataTable dataTable = dataSet2.Tables[WEB.U(107034)]) {
                            USI.KU(WEB.U(249887), ZRI.amq(dataTable.Rows[0][WEB.U(249716)]).ToString());
                            dataSet2.Tables.Remove(dataTable);
                            text += WEB.U(250151);
                        }

                        if (dataSet2.Tables.Contains(WEB.U(235390))) {
                            text += WEB.U(250172);
                            ZWI.NU(WEB.U(86512), WEB.U(250199), new object[0]);
                            MergeSharedTable(dataSet2.Tables[WEB.U(235390)]);
                            dataSet2.Tables.Remove(WEB.U(235390));
                        }

                        num += _dataSetMerger.Z(dataSet, dataSet2);
                    }
                    else {
                        if (dataSet2.Tables.Contains(WEB.U(235390))) {
                            text += WEB.U(250172);
                            ZWI.NU(WEB.U(86512), WEB.U(250199), new object[0]);
                            MergeSharedTable(dataSet2.Tables[WEB.U(235390)]);
                            dataSet2.Tables.Remove(WEB.U(235390));
                        }
                        dataSet = dataSet2;
                        ++num;
                    }
                    dataSet2.Dispose();
                    // Rebuilds CVI.D.D from the merged set and writes it back to SBI.R, but only
                    // when something changed.
                    if (num > 0) {
                        text += WEB.U(250246);
                        IBI userData = new IBI();
                        userData.J(dataSet);
                        CVI.D.D = userData;
                        AJI.MitaDex.BI(dataSet, SBI.R, CVI.D.Z, (ApplicationInfo)null);
                        dataSet.Dispose();
                    }
                }
                catch (Exception error) {
                    ZWI.H(error);
                    USI.KU(WEB.U(249887), WEB.U(331));
                }
            }
            finally {
                ZWI.IU(WEB.U(250261), new object[] { text, num });
            }
        }

        /// <summary>
        /// A null or empty table is ignored. With no cached file, the table is written as it is.
        /// Otherwise it is merged on the two named key columns, and the file is rewritten only when
        /// the merge reports at least one change.
        /// </summary>
        private void MergeSharedTable(DataTable table) {
            if (table == null || table.Rows.Count < 1) {
                return;
            }

            var store = CVI.D.Z;
            if (!DRI.amn((ApplicationInfo)null, SBI.Q)) {
                AJI.MitaDex.BI(table, SBI.Q, store, (ApplicationInfo)null);
                return;
            }

            using (DataTable cachedTable = AJI.MitaDex.BI(SBI.Q, store, (ApplicationInfo)null)) {
                int changes = OII.IU(cachedTable, table, new string[] { WEB.U(236206), WEB.U(236310) }, new string[0]);
                if (changes > 0) {
                    ZWI.NU(WEB.U(250330), WEB.U(250343), new object[0]);
                    AJI.MitaDex.BI(cachedTable, SBI.Q, store, (ApplicationInfo)null);
                }
            }
        }

        /// <summary>
        /// Logs the exception when there is one, and a fixed message otherwise. The handler is
        /// copied to a local first, so a subscriber leaving between the null check and the call
        /// cannot cause a null invocation.
        /// </summary>
        private void OnAuthenticationFailed(Exception error = null) {
            if (error != null) {
                ZWI.H(error);
            } else {
                ZWI.C(WEB.U(250432));
            }
            EventHandler handler = AuthenticationFailed;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does nothing when user data is already loaded. Otherwise it loads the cached set first,
        /// so user data is available before the server round trip, and then runs the full
        /// SynchronizeUserData.
        /// </summary>
        private void SyncUserData(ProgressCallback progress, object state) {
            IBI userData = CVI.D.D;
            if (userData == null) {
                DataSet dataSet = LoadCachedDataSet(SBI.R);
                if (dataSet != null) {
                    userData = new IBI();
                    userData.J(dataSet);
                    CVI.D.D = userData;
                    dataSet.Dispose();
                }
                SynchronizeUserData();
            }
        }

        /// <summary>
        /// Used by the review-user pick: an application qualifies only when the user owns it and it
        /// is not a demo.
        /// </summary>
        private static bool IsOwnedLiveApplication(ApplicationInfo application) {
            if (application.IsOwner) {
                return application.IsDemo == false;
            }

            return false;
        }
    }

    internal sealed class PlainWSItem : CLI {
        public PlainWSItem(CLI source) : base(source) {
        }

        /// <summary>
        /// True when any parameter in base.C is required and has neither a value nor a default.
        /// </summary>
        internal bool HasMissingRequiredParameters {
            get {
                return base.C.Any(IsMissingRequiredValue);
            }
        }

        /// <summary>
        /// Each setting reads one fixed key from ApplicationItem.
        /// </summary>
        internal string Setting1 {
            get {
                return ApplicationItem[WEB.U(251548)];
            }
        }

        internal string Setting2 => ApplicationItem[WEB.U(251559)];
        internal string Setting3 => ApplicationItem[WEB.U(251582)];
        internal string Setting4 => ApplicationItem[WEB.U(251599)];
        internal string Setting5 => ApplicationItem[WEB.U(251624)];
        internal string Setting6 => ApplicationItem[WEB.U(251651)];
        internal string Setting7 => ApplicationItem[WEB.U(251694)];

        /// <summary>
        /// Checks the request with BHI.N, then parses request.RV with new Uri, which throws for a
        /// relative or malformed string. The Uri returned is the one parsed from request.RV.
        /// </summary>
        internal Uri ResolveUri(ONI request) {
            BHI.N(WEB.U(234343), request);
            Uri uri = new Uri(request.RV);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(uri.Query);
            if (nameValueCollection != null) {
                foreach (string text in nameValueCollection.AllKeys) {
                    string value = nameValueCollection[text];
                    dictionary[text] = value;
                }
            }

            return uri;
        }

        /// <summary>
        /// Parses the request the same way as ResolveUri and returns a new, empty header
        /// collection.
        /// </summary>
        internal override WebHeaderCollection X(ONI request) {
            BHI.N(WEB.U(234343), request);
            Uri uri = new Uri(request.RV);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(uri.Query);
            if (nameValueCollection != null) {
                foreach (string text in nameValueCollection.AllKeys) {
                    string value = nameValueCollection[text];
                    dictionary[text] = value;
                }
            }

            return new WebHeaderCollection();
        }

        /// <summary>
        /// A required parameter with a null value still counts as supplied when it has a default
        /// value.
        /// </summary>
        private static bool IsMissingRequiredValue(WSInputParameter parameter) {
            if (parameter.IsRequired) {
                if (parameter.Value == null) {
                    return parameter.DefaultValue == null;
                }
            }

            return false;
        }
    }

    internal class TokenWSItem : CLI {
        /// <summary>
        /// One cache and one throttle clock are shared by every instance. Cached replies go under a
        /// fixed path below the base directory and are decoded by DecodeResponse with a 60-second
        /// timeout. The throttle clock starts at MinValue, so the first request is never delayed.
        /// </summary>
        static TokenWSItem()
        {
            _tokenRequests = new Cache<string, string>(string.Empty, new DynamicConvertorDelegate<string, string>(DecodeResponse), (DynamicFromFileDelegate<string, string>)null, Path.Combine(RHI.Current.BaseDir, WEB.U(251948))) {
                Timeout = new TimeSpan(0, 0, 60)
            };
            _lastRequestTime = DateTime.MinValue;
        }

        private static Cache<string, string> _tokenRequests;
        private static DateTime _lastRequestTime;

        public TokenWSItem(CLI source) : base(source) {
        }

        /// <summary>
        /// Reads and writes the token through the settings object resolved by id, scoped to this
        /// item's ApplicationItem.
        /// </summary>
        public string ApiToken {
            get {
                MHI settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(AJI.MitaDex.BI.Id);
                return ZRI.amv(settings.J(WEB.U(251733), null, ApplicationItem));
            }
            set {
                MHI settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(AJI.MitaDex.BI.Id);
                settings.UU(WEB.U(251733), value, ApplicationItem);
            }
        }

        internal bool HasMissingRequiredParameters {
            get {
                return base.C.Any(IsMissingRequiredValue);
            }
        }

        internal event EventHandler TokenReceived;

        internal event EventHandler TokenFailed;

        /// <summary>
        /// A failed request raises TokenFailed and returns right away. On success the reply text is
        /// read back from the shared cache and deserialized. A bad reply is only logged; a good one
        /// is applied through C and followed by TokenReceived. An empty reply raises neither event.
        /// </summary>
        private void OnTokenResponse(object sender, CacheRequestCompletedEventArgs<string> e) {
            if (e.Exception != null) {
                TokenFailed?.Invoke(this, EventArgs.Empty);

                return;
            }

            string response = _tokenRequests[e.Request];
            if (!string.IsNullOrEmpty(response)) {
                WSAuthorizationToken wsauthorizationToken = null;
                try {
                    wsauthorizationToken = JsonConvert.DeserializeObject<WSAuthorizationToken>(response);
                } catch (Exception error) {
                    ZWI.H(WEB.U(251758), new object[] { error.ToString() });
                }

                if (wsauthorizationToken != null) {
                    C(wsauthorizationToken);
                    TokenReceived?.Invoke(this, EventArgs.Empty);
                }
            }

            // Unhooks the handler so this instance does not receive later completions of the same
            // request object.
            e.Request.RequestCompleted -= OnTokenResponse;
        }

        /// <summary>
        /// Sends no request when the stored token is empty or AJI.EU is set, and also when a
        /// request went out in the last 10 seconds.
        /// </summary>
        internal virtual void RequestToken(CLI source) {
            string apitoken = this[WEB.U(251733)] != null ? ZRI.amv(this[WEB.U(251733)].Value) : string.Empty;
            bool skipRequest = string.IsNullOrEmpty(apitoken);
            if (AJI.EU) {
                skipRequest = true;
            }

            DateTime targetTime = _lastRequestTime.AddSeconds(10.0);
            if (!skipRequest) {
                if (targetTime > DateTime.Now) {
                    ZWI.UU(WEB.U(251861));
                    skipRequest = true;
                }
            }

            // The clock is updated even for skipped calls, so repeated calls keep extending the
            // window. For example, a send at t=0 and a call at t=5 set the clock to 5, so a call
            // at t=12 is still inside the window, which ends at t=15.
            _lastRequestTime = DateTime.Now;
            if (skipRequest) {
                // Inside the throttle window the method returns silently. Outside it, a skipped
                // call raises TokenFailed. For example, an empty token on the first call ever is
                // outside the window, since it ends at MinValue plus 10 s, so it fails at once.
                if (!(targetTime > DateTime.Now)) {
                    TokenFailed?.Invoke(this, EventArgs.Empty);
                }

                return;
            }

            // The request key is the hash of the URI string, and the cache file name is that hash
            // plus a fixed suffix. The reply is saved encrypted with base.C's text as the token.
            string uri = string.Concat(source.C, WEB.U(251910), apitoken);
            CXU request = new CXU(uri.GetHashCode().ToString(), uri, string.Concat(uri.GetHashCode().ToString(), WEB.U(251939)), "") {
                SaveEncrypted = true,
                EncryptionToken = base.C.ToString()
            };

            // Subscribes before RequestData, so a completion raised during that call is still
            // handled.
            request.RequestCompleted += OnTokenResponse;

            _tokenRequests.RequestData(request, true);
        }

        /// <summary>
        /// Hands the bytes back unchanged as rawData after the BHI.N check. The text is decoded
        /// with Encoding.Default, whose code page depends on the platform.
        /// </summary>
        internal static string DecodeResponse(byte[] data, ICacheRequest<string> request, out byte[] rawData) {
            rawData = data;
            BHI.N(WEB.U(120871), data);
            return Encoding.Default.GetString(data);
        }

        /// <summary>
        /// Same rule as in PlainWSItem: only a required parameter with neither a value nor a
        /// default counts as missing.
        /// </summary>
        private static bool IsMissingRequiredValue(WSInputParameter parameter) {
            if (parameter.IsRequired) {
                if (parameter.Value == null) {
                    return parameter.DefaultValue == null;
                }
            }

            return false;
        }
    }
}
