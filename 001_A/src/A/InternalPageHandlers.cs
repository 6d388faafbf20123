/*
 * Two page handlers build KRS data jobs from SQL text: one for an application's rewards and one
 * for an account's point history. DesignUpdateManager fetches design zips through a byte cache and
 * passes itself as the handler for each request. PWS gets a key that is either a guid registered
 * by UpdateDesign or a design tag requested by GetDesign. For a guid it writes the bytes into the
 * registered path. For a tag it extracts the zip into a temporary folder, swaps that folder in for
 * the current one, and raises DesignUpdated or DesignUpdateFailed.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace A
{
    [NOH("InternalRewards")]
    sealed class RewardsPageHandler : YSH<FXS>, AU
    {
        #region AU
        private KZS applicationItem = null;
        public KZS ApplicationItem
        {
            get { return applicationItem; }
            set { applicationItem = value; }
        }
        #endregion
        protected override string WBS(KZS item)
        {
            return string.Format("cpc_internal_reward_{0}", item.Id);
        }
        /// <summary>
        /// Returns null when NTS has no AH. Otherwise the job takes the SQL from a delegate, so
        /// GetDataSelectCommand runs only when the job asks for it, using ApplicationItem as set
        /// through AU.
        /// </summary>
        protected override FXS VBS(KZS item)
        {
            var appService = CJS.cu_.N<NTS>();
            var app = appService.AH;
            if (app == null)
            {
                return null;
            }
            var dataTableJob = new KRS(() => this.GetDataSelectCommand(), "rewards", string.Format("3aaef0cf-abaf-49c5-bc69-3fa172796167:{0}", item.BB.Value)) { PostProcessDataSetHandler = this.PostProcessDataSet };
            return dataTableJob;
        }
        /// <summary>
        /// Returns an empty string, after logging, when ApplicationItem has no BB, when no page in
        /// AH.Items has that Id, or when no GOS exists for the AH Id.
        /// </summary>
        private string GetDataSelectCommand()
        {
            if (!ApplicationItem.BB.HasValue)
            {
                HMS.N("Missing application id in Rewards content-blok.");
                return string.Empty;
            }

            var appService = CJS.cu_.N<NTS>();
            var parentPage = appService.AH.Items.FirstOrDefault(item => item.Id == ApplicationItem.BB.Value);
            if (parentPage == null)
            {
                HMS.N("Parent application-page not found.");
                return string.Empty;
            }
            var app = CJS.cu_.N<GOS>(appService.AH.Id);
            if (app != null)
            {
                var rewards_count = GES.amq(app.J(FGL.H(259490), 0, parentPage));
                // The row limit comes from the value PostProcessDataSet stored on the parent page;
                // when none is stored yet, no limit is applied.
                var top_clause = rewards_count > 0 ? string.Format("top {0} ", rewards_count) : string.Empty;
                return string.Format("select {1}Uuid, Message, ValidFrom, ValidUntil, CashRegister, MaxPerUser, TimesPerUser, TimesRedeemed from Rewards where ApplicationId = '{0}' order by Position;", ApplicationItem.BB.Value, top_clause);
            }
            return string.Empty;
        }
        /// <summary>
        /// Runs after the rewards query and does two things. It writes each reward's remaining uses
        /// for the user into the entries, and it stores a value on the parent page that the next
        /// GetDataSelectCommand reads back as its row limit.
        /// </summary>
        private void PostProcessDataSet(KRS job, DataSet ds)
        {
            if (!ds.Tables.Contains("rewards"))
            {
                HMS.O("no rewards table found in dataset");
                return;
            }

            if (ds.Tables.Contains("redeem_history"))
            {
                // Maps RewardUuid to the redeem_history column. A RewardUuid that appears in two
                // rows makes ToDictionary throw.
                var user_reward_count = ds.Tables["redeem_history"].Rows.Cast<DataRow>().ToDictionary(row => GES.ams(row["RewardUuid"]), row => GES.amu(row["redeem_history"]));
                var entries = job.DataObject as List<CMSListContent>;
                if (entries != null)
                {
                    foreach (var entry in entries)
                    {
                        // Example: with MaxPerUser 3 and 1 redeem row, the entry gets 3 - 1 = 2.
                        // Entries with MaxPerUser 0 or less, or with no history row, are left
                        // unchanged.
                        var max_use = GES.amu(entry.GetValue("MaxPerUser"));
                        if (max_use > 0)
                        {
                            if (user_reward_count.ContainsKey(entry.Id))
                            {
                                entry[FGL.H(183559)] = max_use - user_reward_count[entry.Id];
                            }
                        }
                    }
                }
            }

            var appService = CJS.cu_.N<NTS>();
            var parentPage = appService.AH.Items.FirstOrDefault(item => item.Id == ApplicationItem.BB.Value);
            if (parentPage == null)
            {
                HMS.N("Parent application-page not found.");
                return;
            }
            var app = CJS.cu_.N<GOS>(appService.AH.Id);
            if (app != null)
            {
                // The stored value is GES.Q over the ValidUntil column of the rewards table,
                // converted with GES.amq. It is saved on the parent page under the same key that
                // GetDataSelectCommand reads.
                using (var table = ds.Tables["rewards"])
                {
                    var m = GES.Q(table, new string[] { "ValidUntil" });
                    var d = GES.amq(m);
                    app.HH(FGL.H(259490), d, parentPage);
                }
            }
        }
    }

    [NOH("InternalCCAccountHistory")]
    sealed class AccountHistoryPageHandler : YSH<FXS>, AU
    {
        #region AU
        private KZS applicationItem = null;
        public KZS ApplicationItem
        {
            get { return applicationItem; }
            set { applicationItem = value; }
        }
        #endregion
        /// <summary>
        /// The key combines account_id, which falls back to Guid.Empty, with the item's BB value.
        /// Each account and application pair therefore gets its own entry.
        /// </summary>
        protected override string WBS(KZS item)
        {
            var account_id = ZUS.Z<Guid>(item, "account_id", Guid.Empty);
            return string.Format("cpc_account_history_3aaef0cf-abaf-49c5-bc69-3fa172796167:{0}:{1}", account_id, item.BB.Value);
        }

        protected override FXS VBS(KZS item)
        {
            var account_id = ZUS.Z<Guid>(item, "account_id", Guid.Empty);
            JAS.Z(FGL.H(522295), account_id);

            var appService = CJS.cu_.N<NTS>();
            var app = appService.AH;
            if (app == null)
            {
                return null;
            }
            var dataTableJob = new KRS(
                () => this.GetDataSelectCommand(),
                "sales_histories",
                string.Format("3aaef0cf-abaf-49c5-bc69-3fa172796167:{0}:{1}", account_id, item.BB.Value))
            {
                PreProcessDataSetHandler = this.PreProcessDataSet,
            };

            return dataTableJob;
        }

        /// <summary>
        /// Adds four derived columns to sales_histories. Columns.Add throws when a name already
        /// exists, so each table can pass through here only once.
        /// </summary>
        private void PreProcessDataSet(KRS job, DataSet ds)
        {
            if (ds == null)
            {
                return;
            }
            var dt = ds.Tables["sales_histories"];
            if (dt == null)
            {
                return;
            }
            var isUpdatesColumn = dt.Columns.Add("IsUpdate", typeof(bool));
            var isDebitColumn = dt.Columns.Add("IsDebit", typeof(bool));
            var isCreditColumn = dt.Columns.Add("IsCredit", typeof(bool));
            var absolutePointsColumn = dt.Columns.Add("AbsolutePoints", typeof(int));
            // Examples: Points 7 gives IsUpdate true and AbsolutePoints 7. Points -5 without
            // OriginalTypeUuid gives IsDebit true and AbsolutePoints 5; with OriginalTypeUuid it
            // gives IsCredit true. Points 0 with OriginalTypeUuid counts as credit. Points 0
            // without it leaves all three flags DBNull.
            foreach (DataRow row in dt.Rows)
            {
                var points = GES.amu(row["Points"]);
                row["AbsolutePoints"] = Math.Abs(points);
                if (points > 0)
                {
                    row["IsUpdate"] = true;
                    row["IsDebit"] = false;
                    row["IsCredit"] = false;
                }
                else if(points < 0)
                {
                    row["IsUpdate"] = false;
                    var hasOriginalType = !Convert.IsDBNull(row["OriginalTypeUuid"]);
                    if (hasOriginalType)
                    {
                        row["IsDebit"] = false;
                        row["IsCredit"] = true;
                    }
                    else
                    {
                        row["IsDebit"] = true;
                        row["IsCredit"] = false;
                    }
                }
                else if (!Convert.IsDBNull(row["OriginalTypeUuid"]))
                {
                    row["IsUpdate"] = false;
                    row["IsDebit"] = false;
                    row["IsCredit"] = true;
                }
            }
        }

        /// <summary>
        /// Reads account_id from ApplicationItem, set through AU, rather than from the item VBS
        /// received. It returns an empty string when BB is missing or no GOS exists.
        /// </summary>
        private string GetDataSelectCommand()
        {
            if (!ApplicationItem.BB.HasValue)
            {
                HMS.N(FGL.H(522627));
                return string.Empty;
            }

            var appService = CJS.cu_.N<NTS>();
            var account_id = ZUS.Z<Guid>(ApplicationItem, "account_id", Guid.Empty);
            JAS.Z(FGL.H(522295), account_id);

            var app = CJS.cu_.N<GOS>(appService.AH.Id);
            if (app != null)
            {
                // The Guid is formatted quoted into the query, with at most 32 rows.
                return string.Format("select top 32 * from AccountHistory where AccountUuid = '{0}';", account_id);
            }
            return string.Empty;
        }
    }

    sealed class DesignUpdateManager : KRH<string>
    {
        public event EventHandler DesignUpdated;
        public event EventHandler DesignUpdateFailed;

        /// <summary>
        /// Maps each guid started by UpdateDesign to its tag-prefixed target path. The dictionary
        /// is also the lock object shared by UpdateDesign and PWS.
        /// </summary>
        private Dictionary<string, string> pendingDownloads = new Dictionary<string, string>();
        /// <summary>
        /// Set by GetDesign and read by ItemSourceExists. It is the folder that a full design for
        /// that tag is swapped into.
        /// </summary>
        private string currentDesignFolder = string.Empty;

        public XOH<string, byte[]> Cache { get; private set; }

        public DesignUpdateManager()
        {
            // ReadBytes is passed in as the delegate that returns a downloaded MemoryStream's
            // whole contents via ToArray.
            this.Cache = new XOH<string, byte[]>(10, "2306", new byte[0] {}, ReadBytes, new TimeSpan(1, 0, 0), 8, null);
        }

        /// <summary>
        /// The marker is written inside the extract folder, so it moves along with the folder at
        /// the final swap. ItemSourceExists then finds it in the live folder.
        /// </summary>
        private static readonly string DeploymentMarkerFile = ".lsdb49d911f344554c";
        /// <summary>
        /// Static, so every instance shares it. While a tag is being extracted, a second PWS call
        /// for the same tag returns early. The finally block resets it.
        /// </summary>
        private static string deployingTag = string.Empty;

        /// <summary>
        /// The URL is BaseUrl plus the tag. The method returns whatever the cache's D call returns
        /// for that tag.
        /// </summary>
        public byte[] GetDesign(string tag, bool forceDownload = false)
        {
            currentDesignFolder = GXS.MitaDex.LS.CacheFolder + @"\unzip" + tag;
            var r = Cache.D(tag, new SOH(string.Format("http://{0}/{1}", GXS.MitaDex.BaseUrl, tag), tag, "", null, null), this, forceDownload, this.OnDownloadFailed);
            return r;
        }

        /// <summary>
        /// False until GetDesign has run. After that it is true only once a deployment of the last
        /// requested tag has left the marker file in its folder.
        /// </summary>
        public bool ItemSourceExists
        {
            get
            {
                if (string.IsNullOrEmpty(currentDesignFolder))
                {
                    return false;
                }
                return File.Exists(Path.Combine(currentDesignFolder, DeploymentMarkerFile));
            }
        }

        /// <summary>
        /// The path is prefixed with the tag, for example tag "t1" and "css\main.css" give
        /// "t1/css/main.css". An empty filePath means removal: pending downloads for that path are
        /// dropped and YES.X is called on it. Otherwise a fresh guid is registered and a forced
        /// download starts after the lock is released. Exceptions are only logged.
        /// </summary>
        public void UpdateDesign(string tag, string designPath, string filePath)
        {
            try
            {
                string guid = null;
                lock (pendingDownloads)
                {
                    designPath = (designPath ?? string.Empty).Replace(@"\", "/");
                    if (!designPath.StartsWith("/"))
                    {
                        designPath = "/" + designPath;
                    }
                    designPath = string.Format("{0}{1}", tag, designPath);
                    if (string.IsNullOrEmpty(filePath))
                    {
                        if (pendingDownloads.ContainsValue(designPath))
                        {
                            // search the key with the value...
                            var keys = pendingDownloads.Where(item => item.Value.Equals(designPath, StringComparison.OrdinalIgnoreCase)).Select(item => item.Key).ToList();
                            keys.ForEach(this.RemoveItemFromCache);
                        }
                        YES.X(GXS.MitaDex.LS, designPath);
                        return;
                    }

                    // The 32-hex-digit guid is both the cache key and the pendingDownloads key,
                    // and PWS uses it to find the target path.
                    guid = Guid.NewGuid().ToString("N");
                    pendingDownloads.Add(guid, designPath);
                }
                this.Cache.D(guid, new SOH(string.Format(FGL.H(110218), GXS.MitaDex.WebDesignerUrl, filePath.Replace(@"\", "/")), guid, "", null, null), this, true, this.OnDesignDownloadFailed);
            }
            catch (Exception ex)
            {
                HMS.O(ex);
            }
        }

        /// <summary>
        /// The exception travels as the event sender and is null when the failing sender was not an
        /// Exception. Exceptions thrown by handlers are logged and not passed on.
        /// </summary>
        private void RaiseDesignUpdateFailed(Exception exception)
        {
            try
            {
                if (this.DesignUpdateFailed != null)
                {
                    this.DesignUpdateFailed(exception, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                HMS.N(ex);
            }
        }

        private void RaiseDesignUpdated()
        {
            try
            {
                if (this.DesignUpdated != null)
                {
                    this.DesignUpdated(null, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                HMS.N(ex);
            }
        }

        /// <summary>
        /// A key found in pendingDownloads is removed even if no bytes load. Bytes are written to
        /// the target path and DesignUpdated is raised, and the full deployment path below is
        /// skipped.
        /// </summary>
        public void PWS(string ls)
        {
            string SAVEFILE = null;
            byte[] ZIPDATA = null;
            lock (pendingDownloads)
            {
                if (pendingDownloads.ContainsKey(ls))
                {
                    var targetFolder = pendingDownloads[ls];
                    pendingDownloads.Remove(ls);

                    ZIPDATA = this.Cache.D(ls, (BOH)null);
                    if (ZIPDATA == null || ZIPDATA.Length < 1)
                    {
                        HMS.SH("no ziped project content loaded.");
                        return;
                    }
                    YES.D(GXS.MitaDex.LS, targetFolder, ZIPDATA, false);
                    this.RaiseDesignUpdated();
                    return;
                }
            }
            // From here the key is treated as a design tag. The unzip folder is tag-specific, with
            // a sibling extract folder for staging.
            ZIPDATA = this.Cache.D(ls, (BOH)null);
            if (ZIPDATA == null)
            {
                return;
            }

            HMS.SH("extracting {0} bytes", VYH.U(ZIPDATA.Length));
            var ApplicationInstallation = GXS.MitaDex.LS;
            var FOLDER = ApplicationInstallation.CacheFolder + @"\unzip" + ls;
            var EXTRACTFOLDER = FOLDER + @"\extract";
            // A leftover extract folder also blocks deployment, but the finally block deletes that
            // folder after each attempt.
            if (deployingTag.Equals(ls) || Directory.Exists(EXTRACTFOLDER))
            {
                // this design is currently being deployed.
                HMS.SH("this design is currently being deployed.");
                return;
            }
            deployingTag = ls;

            SAVEFILE = Path.Combine(EXTRACTFOLDER, DeploymentMarkerFile);

            YES.amp(SAVEFILE);

            var upd_result = false;
            try
            {
                using (var MEMORYSTREAM = new MemoryStream(ZIPDATA))
                {
                    YCS.Z(MEMORYSTREAM, EXTRACTFOLDER, true);
                }
                YES.D(EXTRACTFOLDER, true);

                Action swap = () => {
                    File.WriteAllText(SAVEFILE, string.Format("{0}: last deployment", DateTime.Now, DateTime.UtcNow));
                };
                YES.D(swap);

                var directory = new DirectoryInfo(EXTRACTFOLDER);
                // Only top-level files are counted. Fewer than two counts as a failed update, so
                // no swap is done and no DesignUpdated is raised.
                upd_result = directory.EnumerateFiles().Count() >= 2;
            }
            catch (Exception ex)
            {
                this.RaiseDesignUpdateFailed(ex);
                upd_result = false;
            }
            finally
            {
                // Directory.Move fails when the target exists, so a stale .old folder is deleted
                // first. The live folder is then moved aside, the extract folder is moved in, and
                // .old is removed. A failed swap is only logged, and upd_result stays true.
                if (upd_result)
                {
                    try
                    {
                        Action final_swap = () =>
                        {
                            if (Directory.Exists(FOLDER))
                            {
                                var OLD = FOLDER + @".old";
                                if (Directory.Exists(OLD))
                                {
                                    Directory.Delete(OLD, true);
                                }
                                Directory.Move(FOLDER, OLD);
                                Directory.Move(EXTRACTFOLDER, FOLDER);
                                Directory.Delete(OLD, true);
                            }
                            else
                            {
                                Directory.Move(EXTRACTFOLDER, FOLDER);
                            }
                        };
                        YES.D(final_swap);
                    }
                    catch
                    {
                        HMS.N("could not finish swap operation");
                    }
                }
                // After a successful swap the extract folder is gone. Otherwise this removes the
                // staged files so later calls for the same tag are not blocked.
                if (Directory.Exists(EXTRACTFOLDER))
                {
                    Directory.Delete(EXTRACTFOLDER, true);
                }
                deployingTag = string.Empty;
            }
            if (upd_result)
            {
                HMS.ZH("2306", FGL.H(561257));
                this.RaiseDesignUpdated();
            }
        }

        private static byte[] ReadBytes(MemoryStream stream)
        {
            return stream.ToArray();
        }

        /// <summary>
        /// Both failure callbacks forward the sender, cast to Exception, to DesignUpdateFailed.
        /// </summary>
        private void OnDesignDownloadFailed(object sender, ZOH eventArgs)
        {
            this.RaiseDesignUpdateFailed(sender as Exception);
        }

        private void OnDownloadFailed(object sender, ZOH eventArgs)
        {
            this.RaiseDesignUpdateFailed(sender as Exception);
        }

        private void RemoveItemFromCache(string guid)
        {
            var removed = pendingDownloads.Remove(guid);
        }
    }
}
