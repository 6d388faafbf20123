/*
 * Signs a user in by email and password, by a GUID user id, or as a player by GUID, and then loads
 * that user's list of ApplicationInfo. When the current user already matches, the list comes from
 * an encrypted local table, and a background task on AppData.MitaDex later replaces it with a
 * fresh one. The sign-in helpers call the WIL client, build a new AMUser.Current from the row BN.R
 * picks out of a named table in the reply, and raise event T when that row carries an empty id.
 * SyncApplications merges server rows into the cached table using a stored per-user timestamp, and
 * reloads fully when the counts disagree. anv and MergeSurveys update a separately stored app-info
 * data set and a surveys table in the same incremental way, and LoadAppProfile runs anv in the
 * background after a sign-in.
 */
using System;
using System.Collections.Generic;
using Pelvedor;
using Pelvedor.DataModel;
using System.Data;
using System.Threading;
using System.IO;
using System.Linq;

namespace A
{
    /// <summary>
    /// Sign-in results are kept in AMUser.Current and YXL.D.D rather than on the instance, so every
    /// method reads and writes the same user state through them.
    /// </summary>
    internal sealed class WML
    {

        /// <summary>
        /// Resolved once in the constructor; anv passes the stored and the newly fetched app-info
        /// sets to its Y method and adds the returned number to its update count.
        /// </summary>
        private readonly LIN appInfoMerger;

        /// <summary>
        /// Backing field for Client, assigned only by the constructor.
        /// </summary>
        private WIL client;

        public WML(WIL client)
        {
            Client = client;
            // The merger is looked up here, so it is in place before any method that needs it can
            // run.
            appInfoMerger = Pelvedor.IoC.ServiceLocator.Default.Resolve<LIN>();
        }

        internal WIL Client
        {
            get
            {
                return client;
            }
            private set
            {
                client = value;
            }
        }

        /// <summary>
        /// Delegate chain behind event T; OnDataThreadFailed invokes it.
        /// </summary>
        private EventHandler dataThreadFailed;

        /// <summary>
        /// this event is only called in case of an exception or an unexpected result in the thread
        /// </summary>
        internal event EventHandler T
        {
            // Adds a handler without a lock: it combines the handler with a snapshot of the chain
            // and publishes the result with CompareExchange, retrying if another thread changed
            // the field in between, so no concurrent subscription is lost.
            add
            {
                EventHandler eventHandler = dataThreadFailed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref dataThreadFailed, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            // Mirrors add with Delegate.Remove; removing a handler that was never added leaves the
            // chain as it was and the loop ends after one pass.
            remove
            {
                EventHandler eventHandler = dataThreadFailed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref dataThreadFailed, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Returns true once YXL.D.D has an application list for these credentials. No call is made
        /// when YXL.D.D already holds the same email (ignoring case), the same password and a
        /// non-null list.
        /// </summary>
        internal bool J(string email, string password, ProgressCallback progress = null)
        {
            // A null or empty email or password fails before any state is read or changed.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                YK.U(OJK.N(100174));
                return false;
            }
            AMUser signedInUser = YXL.D.D;
            if (signedInUser != null)
            {
                if (!string.IsNullOrEmpty(signedInUser.EmailAddress))
                {
                    if (signedInUser.EmailAddress.Equals(email, StringComparison.OrdinalIgnoreCase))
                    {
                        if (signedInUser.Password == password)
                        {
                            if (signedInUser.Applications != null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // Fast path: if AMUser.Current already has this email and password and a cached table
            // exists, the cached list is used at once and a fresh copy from the server replaces it
            // later.
            try
            {
                string currentEmail = Pelvedor.DataModel.AMUser.Current.EmailAddress;
                if (currentEmail == null)
                {
                    // A null email becomes empty so the Equals calls cannot throw; empty never
                    // matches here because empty input was rejected above.
                    currentEmail = string.Empty;
                }
                if (currentEmail.Equals(email, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Pelvedor.DataModel.AMUser.Current.Password == password)
                    {
                        // YXL.D.D is set before LoadCachedApplications because that method builds
                        // its query from YXL.D.D.Id.
                        YXL.D.D = Pelvedor.DataModel.AMUser.Current;
                        List<ApplicationInfo> list = LoadCachedApplications();
                        if (list != null)
                        {
                            YXL.D.D.Applications = list;
                            // The task calls the two-argument J, which signs in on the server
                            // again and syncs; the cached list is replaced only by a non-null
                            // result, so a failed refresh keeps it.
                            AppData.MitaDex.StartTask(new BootLoader.WorkActionDelegate((callback, state) =>
                            {
                                List<ApplicationInfo> refreshed = J(email, password);
                                if (refreshed != null)
                                {
                                    YXL.D.D.Applications = refreshed;
                                }
                            }), null, null, 1, 0);
                            // Queued only after a list is in place, so the profile load never runs
                            // for a user without applications.
                            QueueProfileLoad();
                            return true;
                        }
                    }
                }
                // Same email but a different password, for a user with a known id: MOL.ML gets the
                // per-user key that SyncApplications builds with the same format, together with
                // the same OJK.N(13822) value that SyncApplications passes to MOL.YL with that
                // key.
                if (currentEmail.Equals(email, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Pelvedor.DataModel.AMUser.Current.Password != password)
                    {
                        if (Pelvedor.DataModel.AMUser.Current.Id != Guid.Empty)
                        {
                            YK.H(OJK.N(100253));
                            MOL.ML(string.Format(OJK.N(100399), Pelvedor.DataModel.AMUser.Current.Id), OJK.N(13822));
                        }
                    }
                }

                // Slow path: a full server sign-in and sync; a null list falls through to return
                // false.
                List<ApplicationInfo> applications = J(email, password);
                if (applications != null)
                {
                    YXL.D.D.Applications = applications;
                    QueueProfileLoad();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including those rethrown by the sign-in helpers, is passed to
                // YK.G and the method returns false.
                YK.G(ex);
            }
            return false;
        }

        /// <summary>
        /// Same flow as the email overload, keyed by a GUID string; an empty string or one that is
        /// not a GUID fails with the same message id as the empty-credentials check.
        /// </summary>
        internal bool J(string userId, ProgressCallback progress = null)
        {
            if (string.IsNullOrEmpty(userId))
            {
                YK.U(OJK.N(100174));
                return false;
            }
            Guid guid = Guid.Empty;
            if (!Guid.TryParse(userId, out guid))
            {
                YK.U(OJK.N(100174));
                return false;
            }
            AMUser signedInUser = YXL.D.D;
            if (signedInUser != null)
            {
                if (signedInUser.Id.Equals(guid))
                {
                    if (signedInUser.Applications != null)
                    {
                        return true;
                    }
                }
            }
            try
            {
                // Unlike the email path there is no password check here: a matching
                // AMUser.Current.Id is enough to use the cached list.
                if (Pelvedor.DataModel.AMUser.Current.Id == guid)
                {
                    YXL.D.D = Pelvedor.DataModel.AMUser.Current;
                    List<ApplicationInfo> list = LoadCachedApplications();
                    if (list != null)
                    {
                        YXL.D.D.Applications = list;
                        AppData.MitaDex.StartTask(new BootLoader.WorkActionDelegate((callback, state) =>
                        {
                            List<ApplicationInfo> refreshed = J(guid);
                            if (refreshed != null)
                            {
                                YXL.D.D.Applications = refreshed;
                            }
                        }), null, null, 1, 0);
                        QueueProfileLoad();
                        return true;
                    }
                }
                List<ApplicationInfo> applications = J(guid);
                if (applications != null)
                {
                    YXL.D.D.Applications = applications;
                    QueueProfileLoad();
                    return true;
                }
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
            return false;
        }

        /// <summary>
        /// Both sign-in overloads call this after setting the list; LoadAppProfile is queued only
        /// when UBL.RL is true.
        /// </summary>
        private void QueueProfileLoad()
        {
            if (UBL.RL)
            {
                AppData.MitaDex.StartTask(new BootLoader.WorkActionDelegate(LoadAppProfile), null, null, 1, 0);
            }
        }

        /// <summary>
        /// Returns null when the server sign-in gives no user, otherwise whatever SyncApplications
        /// returns; the Guid overload below does the same with LoginWithId.
        /// </summary>
        internal List<ApplicationInfo> J(string email, string password)
        {
            return LoadApplicationsFor(LoginWithCredentials(email, password));
        }

        internal List<ApplicationInfo> J(Guid userId)
        {
            return LoadApplicationsFor(LoginWithId(userId));
        }

        /// <summary>
        /// The user is stored in YXL.D.D before syncing because SyncApplications reads the user
        /// from there.
        /// </summary>
        private List<ApplicationInfo> LoadApplicationsFor(AMUser user)
        {
            if (user != null)
            {
                YXL.D.D = user;
                return SyncApplications();
            }
            return null;
        }

        /// <summary>
        /// Sends password, email and MOL.DeviceID, in that order, to the client and builds a new
        /// AMUser.Current from the row BN.R returns for table OJK.N(24877).
        /// </summary>
        private AMUser LoginWithCredentials(string email, string password)
        {
            try
            {
                using (DataSet dataSet = Client.I(password, email, MOL.DeviceID))
                {
                    if (dataSet != null)
                    {
                        // A null DataSet or a missing table returns null without raising T; only
                        // an empty id raises it.
                        if (dataSet.Tables.Contains(OJK.N(24877)))
                        {

                            using (DataTable dataTable = dataSet.Tables[OJK.N(24877)])
                            {
                                DataRow basicInfo = BN.R(dataTable);

                                Guid guid = BN.ael(basicInfo[OJK.N(100446)]);
                                // An empty id is the failure signal: T is raised and null
                                // returned, and AMUser.Current is left as it was.
                                if (guid == Guid.Empty)
                                {
                                    int reasonCode = BN.aen(basicInfo[OJK.N(100459)]);
                                    OnDataThreadFailed();
                                    return null;
                                }
                                // AMUser.Current is replaced rather than updated, so only the five
                                // flags set below come from this row.
                                AMUser.Current = new AMUser(guid, email, password);
                                AMUser.Current.LiveViewAutoConnect = BN.W(BN.R(basicInfo, OJK.N(100486)));
                                AMUser.Current.LiveViewEnabled = BN.W(BN.R(basicInfo, OJK.N(100525)));
                                AMUser.Current.IsDemoUser = BN.W(BN.R(basicInfo, OJK.N(100556)));
                                AMUser.Current.IsPelvedorUser = BN.W(BN.R(basicInfo, OJK.N(100577)));
                                AMUser.Current.IsPelvedorSupporter = BN.W(BN.R(basicInfo, OJK.N(100610)));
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
        /// Same server call shape as LoginWithCredentials but with the GUID; the user gets an empty
        /// email and password, only the two live-view flags from the row, and UserType IWL.N.
        /// </summary>
        private AMUser LoginWithId(Guid userId)
        {
            try
            {
                using (DataSet dataSet = Client.I(userId, MOL.DeviceID))
                {
                    if (dataSet != null)
                    {
                        if (dataSet.Tables.Contains(OJK.N(24877)))
                        {

                            using (DataTable dataTable = dataSet.Tables[OJK.N(24877)])
                            {
                                DataRow basicInfo = BN.R(dataTable);

                                Guid guid = BN.ael(basicInfo[OJK.N(100446)]);
                                if (guid == Guid.Empty)
                                {
                                    OnDataThreadFailed();
                                    return null;
                                }
                                // Built from the requested userId; the id read from the row is
                                // only checked for being non-empty.
                                AMUser.Current = new AMUser(userId, string.Empty, string.Empty);
                                AMUser.Current.LiveViewEnabled = BN.W(BN.R(basicInfo, OJK.N(100525)));
                                AMUser.Current.LiveViewAutoConnect = BN.W(BN.R(basicInfo, OJK.N(100486)));
                                AMUser.Current.UserType = IWL.N;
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
        /// Player sign-in: same client call as LoginWithId, but live view is set to false, UserType
        /// is IWL.T and no flags are read from the row.
        /// </summary>
        private AMUser LoginAsPlayer(Guid playerId)
        {
            try
            {
                using (DataSet dataSet = Client.I(playerId, MOL.DeviceID))
                {
                    if (dataSet != null)
                    {
                        if (dataSet.Tables.Contains(OJK.N(24877)))
                        {

                            using (DataTable dataTable = dataSet.Tables[OJK.N(24877)])
                            {
                                if (BN.ael(BN.R(dataTable)[OJK.N(100446)]) == Guid.Empty)
                                {
                                    OnDataThreadFailed();
                                    return null;
                                }
                                AMUser.Current = new AMUser(playerId, string.Empty, string.Empty);
                                AMUser.Current.LiveViewEnabled = false;
                                AMUser.Current.UserType = IWL.T;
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
        /// Compares LoginAsPlayer's result with AMUser.Current by reference; on success that method
        /// returns the very object it just stored there. A null id is passed to YK.U as
        /// OJK.N(10656).
        /// </summary>
        internal bool J(string playerId)
        {
            Guid parsedId = Guid.Empty;
            if (!Guid.TryParse(playerId, out parsedId))
            {
                YK.U(OJK.N(100653), new object[] { playerId ?? OJK.N(10656) });
                return false;
            }
            return ReferenceEquals(LoginAsPlayer(parsedId), AMUser.Current);
        }

        /// <summary>
        /// Reads the cached application table for the user in YXL.D.D, named by a where-condition
        /// built from that user's id and NIL.ak_; returns null when QueryApplications finds
        /// nothing.
        /// </summary>
        private List<ApplicationInfo> LoadCachedApplications()
        {
            string whereCondition = string.Format(OJK.N(100736), YXL.D.D.Id, NIL.ak_);
            DataTable applications = QueryApplications(whereCondition);
            if (applications != null)
            {
                return AN.D<ApplicationInfo>(applications);
            }
            return null;
        }

        /// <summary>
        /// Returns null when RIL.ang returns false for the name or when reading throws, so callers
        /// treat a missing and an unreadable cache alike.
        /// </summary>
        private DataTable QueryApplications(string whereCondition)
        {
            if (!RIL.ang(null, whereCondition))
            {
                return null;
            }
            try
            {
                return AppData.MitaDex.ReadEncryptedDataTable(whereCondition, YXL.D.D);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Incremental sync: the stored timestamp is sent to Client.X, the returned rows are
        /// combined with the cached table, and the list size is compared with a count read from the
        /// reply.
        /// </summary>
        private List<ApplicationInfo> SyncApplications()
        {
            int updatedRows = 0;
            List<ApplicationInfo> list = null;
            AMUser current = YXL.D.D;
            if (current == null)
            {
                return null;
            }
            string text = string.Format(OJK.N(100399), current.Id);

            string whereCondition = string.Format(OJK.N(100736), YXL.D.D.Id, NIL.ak_);

            // The timestamp is stored under a per-user key and turned into a ulong by BN.aej; a
            // value of zero marks a full load further down.
            ulong lastUpdate = BN.aej(MOL.YL(text, OJK.N(13822)));
            YK.H(OJK.N(3244), OJK.N(100755), current.Id, lastUpdate);

            DataSet dataSet = Client.X(current.Id, lastUpdate, false);
            // Both named tables must be present; otherwise the cached table alone is used, so a
            // null or incomplete reply still yields the last saved list.
            if (dataSet != null && dataSet.Tables.Contains(OJK.N(24877)) && dataSet.Tables.Contains(OJK.N(100834)))
            {

                DataTable dataTable = QueryApplications(whereCondition);
                YK.H(OJK.N(11572), OJK.N(100859), (dataTable != null) ? dataTable.Rows.Count : 0);
                // With a cached table, AN.C gets it and the server table and its result becomes
                // updatedRows; without one, the server table becomes the list and every row counts
                // as updated.
                if (dataTable != null)
                {
                    updatedRows = AN.C(dataTable, dataSet.Tables[OJK.N(100834)]);
                }
                else
                {
                    dataTable = dataSet.Tables[OJK.N(100834)];
                    updatedRows = dataTable.Rows.Count;
                }
                list = AN.D<ApplicationInfo>(dataTable);
                // For a user with this flag and a non-empty list, the first owned non-demo app, or
                // else the first app, goes to KXL.UN and the list returns at once, skipping the
                // count check, timestamp save and cache write.
                if (AMUser.Current.IsReviewUser)
                {
                    if (list.Count > 0)
                    {
                        ApplicationInfo applicationInfo = list.FirstOrDefault(app => app.IsOwner && !app.IsDemo);
                        if (applicationInfo == null)
                        {
                            applicationInfo = list.FirstOrDefault();
                        }
                        KXL.UN(applicationInfo, false, false);
                        return list;
                    }
                }
                int num = BN.aen(BN.R(dataSet, OJK.N(24877), OJK.N(100902)));
                ulong newLastUpdate = BN.aej(BN.R(dataSet, OJK.N(24877), OJK.N(100919)));
                // Example: the server reports 12 apps but the merge produced 11, so a full reload
                // runs. A reload that already used a zero timestamp does not run again and its
                // list is kept, which is what ends the recursion.
                if (num != list.Count && lastUpdate != 0)
                {
                    YK.QL(OJK.N(100938), list.Count, num, lastUpdate, newLastUpdate);
                    string key = text;
                    // The stored timestamp becomes zero and RIL.ani gets the cache path built from
                    // MOL.CacheFolder and the where-condition, so the recursive call starts with
                    // lastUpdate 0.
                    MOL.ML(key, BN.aej(0).ToString());
                    RIL.ani(Path.Combine(MOL.CacheFolder, whereCondition));
                    return SyncApplications();
                }
                // The new timestamp is saved only after the counts agree or a full reload ran, so a
                // failed or partial sync is fetched again next time.
                MOL.ML(text, newLastUpdate.ToString());
                // The cache is written only when rows changed; dataTable is either the cached
                // table passed to AN.C or the server's own table.
                if (updatedRows > 0)
                {
                    YK.QL(OJK.N(101043), updatedRows);
                    AppData.MitaDex.SaveEncryptedDataTable(dataTable,
                        whereCondition,
                        YXL.D.D);

                }
            }
            else
            {
                // A null or incomplete reply leaves the stored timestamp and cache untouched.
                DataTable cachedTable = QueryApplications(whereCondition);
                if (cachedTable != null)
                {
                    list = AN.D<ApplicationInfo>(cachedTable);
                }
            }

            return list;
        }

        /// <summary>
        /// Reads a stored data set by name with YXL.D.C; anv and LoadAppProfile use it with NIL.T.
        /// </summary>
        private DataSet LoadDataSet(string name)
        {
            return UBL.MitaDex.amu(name, YXL.D.C);
        }

        /// <summary>
        /// Updates the app-info set stored under NIL.T: the last stored timestamp goes to Client.Y,
        /// the reply is merged into the stored set or adopted when nothing is stored, and on any
        /// change a new CJL profile is built into YXL.D.D and the set is saved.
        /// </summary>
        internal void anv()
        {
            string resultLog = string.Empty;
            int updateCount = 0;
            try
            {
                ulong lastUpdate = BN.aej(MOL.YL(OJK.N(101090), OJK.N(13822)));
                try
                {
                    DataSet currentAppInfo = LoadDataSet(NIL.T);
                    if (currentAppInfo == null)
                    {
                        // With nothing stored the timestamp is forced to 0, so a stored timestamp
                        // cannot stand for data that is no longer there.
                        lastUpdate = 0uL;
                    }
                    DataSet newAppInfoSchema = Client.Y(lastUpdate);
                    if (newAppInfoSchema == null || newAppInfoSchema.Tables.Count == 0)
                    {
                        YK.U(OJK.N(14115), OJK.N(101129), lastUpdate);
                        return;
                    }
                    // With a stored set, the reply must contain table OJK.N(24877); its timestamp
                    // is saved and the table removed, so LIN.Y gets only the remaining tables.
                    if (currentAppInfo != null)
                    {
                        if (!newAppInfoSchema.Tables.Contains(OJK.N(24877)))
                        {
                            YK.U(OJK.N(101194));
                            return;
                        }
                        using (DataTable dataTable = newAppInfoSchema.Tables[OJK.N(24877)])
                        {
                            // Reads row 0, so an empty table throws, and the catch below then
                            // passes this same key with OJK.N(13822) to MOL.ML.
                            MOL.ML(OJK.N(101090), BN.aej(dataTable.Rows[0][OJK.N(100919)]).ToString());
                            newAppInfoSchema.Tables.Remove(dataTable);
                            resultLog += OJK.N(101354);
                        }
                        // Surveys go to their own store and are removed from the reply first, so
                        // they never reach LIN.Y or the saved app-info set.
                        if (newAppInfoSchema.Tables.Contains(OJK.N(9901)))
                        {
                            resultLog += OJK.N(101375);
                            YK.H(OJK.N(14115), OJK.N(101402));
                            MergeSurveys(newAppInfoSchema.Tables[OJK.N(9901)]);
                            newAppInfoSchema.Tables.Remove(OJK.N(9901));
                        }
                        updateCount += appInfoMerger.Y(currentAppInfo, newAppInfoSchema);
                    }
                    else
                    {
                        if (newAppInfoSchema.Tables.Contains(OJK.N(9901)))
                        {
                            resultLog += OJK.N(101375);
                            YK.H(OJK.N(14115), OJK.N(101402));
                            MergeSurveys(newAppInfoSchema.Tables[OJK.N(9901)]);
                            newAppInfoSchema.Tables.Remove(OJK.N(9901));
                        }
                        // With no stored set, the whole reply is adopted and counted as one update
                        // so it gets saved.
                        currentAppInfo = newAppInfoSchema;
                        updateCount++;
                    }
                    newAppInfoSchema.Dispose();
                    // The profile is rebuilt and the set saved only when the merge or adoption
                    // reported a change.
                    if (updateCount > 0)
                    {
                        resultLog += OJK.N(101449);
                        CJL profile = new CJL();
                        profile.T(currentAppInfo);
                        YXL.D.D = profile;
                        AppData.MitaDex.SaveEncryptedDataTable(currentAppInfo, NIL.T, YXL.D.C);
                        currentAppInfo.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // The key read at the start is given OJK.N(13822), the value that was passed
                    // with it to MOL.YL there.
                    YK.G(ex);
                    MOL.ML(OJK.N(101090), OJK.N(13822));
                }
            }
            finally
            {
                // Runs on every exit, including early returns, with whatever resultLog and
                // updateCount hold at that point.
                YK.QL(OJK.N(101464), new object[] { resultLog, updateCount });
            }
        }

        /// <summary>
        /// Merges incoming survey rows into the store named NIL.J; when RIL.ang returns false the
        /// incoming table is saved as is, otherwise AN.R gets the stored table, the new rows and
        /// two column names, and the store is saved again only when it returns more than 0.
        /// </summary>
        private void MergeSurveys(DataTable surveys)
        {
            // A null or empty table changes nothing.
            if (surveys == null || surveys.Rows.Count < 1)
            {
                return;
            }
            JL dataContext = YXL.D.C;
            if (!RIL.ang(null, NIL.J))
            {
                AppData.MitaDex.SaveEncryptedDataTable(surveys, NIL.J, dataContext);
                return;
            }
            // The stored table is disposed once the using block ends, after any save.
            using (DataTable dataTable = AppData.MitaDex.ReadEncryptedDataTable(NIL.J, dataContext))
            {
                if (AN.R(dataTable, surveys, new string[2]
				{
					OJK.N(10694),
					OJK.N(10867)
				}) > 0)
                {
                    YK.H(OJK.N(101533), OJK.N(101546));
                    AppData.MitaDex.SaveEncryptedDataTable(dataTable, NIL.J, dataContext);
                }
            }
        }

        /// <summary>
        /// Passes a given exception to YK.G, otherwise passes a fixed message id to YK.U, then
        /// raises T if anyone subscribed; all callers here pass no exception.
        /// </summary>
        private void OnDataThreadFailed(Exception error = null)
        {
            if (error != null)
            {
                YK.G(error);
            }
            else
            {
                YK.U(OJK.N(101635));
            }
            if (dataThreadFailed != null)
            {
                dataThreadFailed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Background task queued by QueueProfileLoad. It acts only when YXL.D.D holds no CJL
        /// profile: it builds one from the stored NIL.T set if present, then calls anv to update
        /// from the server; with a profile already present nothing is updated.
        /// </summary>
        private void LoadAppProfile(ProgressCallback progress, object state)
        {
            CJL profile = YXL.D.D;
            if (profile == null)
            {
                DataSet dataSet = LoadDataSet(NIL.T);
                if (dataSet != null)
                {
                    profile = new CJL();
                    profile.T(dataSet);
                    YXL.D.D = profile;
                    dataSet.Dispose();
                }
                anv();
            }
        }
    }
}
