/*
 * Fetches an application's deployment package, reads it into a DataSet, and applies the result to
 * the ApplicationInfo, the shared GTA.MitaDex settings and the stored data files. U downloads the
 * package in the background into the application's cache under the name FNA.ci_ and sets
 * UpdateAvailable. Q later reads that same file, applies status, URL, notification, logging and
 * analytics settings, and handles runtime or store version gates. It then saves a first deployment
 * whole, or hands later ones to ApplyDeployment to merge. T and Z pull prefixed tables and the
 * embedded files table out of a deployment before it is saved, and both public paths finish by
 * recording the new deployment in _repository.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Pelvedor;
using Pelvedor.IoC;
using J = global::CoffeeEncryption;

namespace A
{
    /// <summary>
    /// Registered as the singleton implementation of DKA, so the instance and its _packageCodec
    /// field are shared by every caller.
    /// </summary>
    [YPJ(AllMembers = true)]
    [DQA(typeof(DKA), RegistrationType.Singleton, null)]
    internal sealed class DeploymentUpdater : DKA
    {
        private readonly RKA _repository;
        private readonly QOA _merger;
        /// <summary>
        /// Reassigned at the start of every Q call from the current update URL, before the package
        /// is read with it.
        /// </summary>
        private J _packageCodec;

        public DeploymentUpdater(RKA repository, QOA merger)
        {
            // Both dependencies go through YEA.J with a name string before being stored.
            YEA.J(BIN.N(254682), repository);
            YEA.J(BIN.N(254719), merger);
            _repository = repository;
            _merger = merger;
        }

        /// <summary>
        /// Applies a previously downloaded package to application and returns the parsed settings
        /// row through settings, or null when the package is absent, has no settings row, or fails.
        /// The updated and statusChanged flags decide what the finally block does. Returns inside
        /// the try clear them only on the store or runtime paths that hand off to IL.PW.
        /// </summary>
        public void Q(ApplicationInfo application, out ZRJ settings)
        {
            YEA.J(BIN.N(251587), application);
            // Captured so the completion log at the end can report how long the apply took through
            // FYA.J.
            DateTime started = DateTime.UtcNow;
            bool updated = false;
            bool statusChanged = false;
            // This return happens before the try, so the finally block and its AWA.amn call do not
            // run when the package is missing.
            if (!AWA.amm(application, FNA.ci_))
            {
                WDA.R(BIN.N(251610), new object[] { application.DrawingNo });
                settings = null;
                return;
            }
            Uri updateUri = new Uri(GTA.MitaDex.UpdateUrl);
            // When GTA.IJ converts to zero, a fixed URL replaces the configured UpdateUrl for
            // building the codec.
            if ((int)GTA.IJ == 0)
            {
                updateUri = new Uri(BIN.N(251766));
            }
            // The codec is keyed from the scheme and authority of the chosen URL plus a fixed
            // suffix, so a change of host changes how the package is read.
            _packageCodec = new J(string.Format(BIN.N(154891), updateUri.Scheme, updateUri.Authority, BIN.N(154916)));
            try
            {
                try
                {
                    using (DataSet deployment = new DataSet())
                    using (MemoryStream stream = new MemoryStream())
                    {
                        AWA.U(application, FNA.ci_, _packageCodec, stream);
                        // Writing leaves the stream at its end. ReadDeployment reads it directly
                        // in its non-converted branch, so it must start at 0.
                        stream.Position = 0L;
                        ReadDeployment(deployment, stream);
                        ZRJ received = null;
                        if (deployment.Tables.Contains(BIN.N(251845)))
                        {
                            // Only the first row of the settings table is used. An empty table
                            // gives null and ends the apply below.
                            received = LAA.PJ<ZRJ>(deployment.Tables[BIN.N(251845)], BIN.N(251860)).FirstOrDefault();
                            // A false PushMessageEnabled is re-read from another column through
                            // WWA.T and WWA.Z, so that column can still switch push messages on.
                            if (received != null && !received.PushMessageEnabled)
                            {
                                object pushValue = WWA.T(deployment.Tables[BIN.N(251845)], new string[] { BIN.N(251883) });
                                received.PushMessageEnabled = WWA.Z(pushValue);
                            }
                        }
                        // Assigned before the null check so the caller receives null when no
                        // settings row was found.
                        settings = received;
                        if (received == null)
                        {
                            WDA.NJ(BIN.N(251922), new object[] { application.DeploymentId });
                            return;
                        }
                        // A settings table without this column means logging is enabled. The same
                        // default applies to analytics below.
                        if (!deployment.Tables[BIN.N(251845)].Columns.Contains(BIN.N(252082)))
                        {
                            received.IsLogsEnabled = true;
                        }
                        if (!deployment.Tables[BIN.N(251845)].Columns.Contains(BIN.N(252109)))
                        {
                            received.IsAnalyticsEnabled = true;
                        }
                        // A status change counts as both an update and a status change, which
                        // sends the finally block to IL.SN rather than just flagging
                        // UpdateAvailable.
                        if (UpdateStatus(application, received))
                        {
                            updated = true;
                            statusChanged = true;
                        }
                        // Persists the update-check interval from the package through QDA.GJ on
                        // every successful read.
                        QDA.GJ(BIN.N(89418), received.UpdateCheckInterval);
                        // May clear UpdateRuntimeRequired when the installed version already
                        // satisfies it, but never sets it.
                        CheckRuntimeVersion(received);
                        if (received.UpdateRuntimeRequired)
                        {
                            string runtimeStoreUrl = GetStoreUrl(received);
                            // With no store URL the method returns without clearing the flags, so
                            // a status change made above still reaches IL.SN in finally.
                            if (string.IsNullOrEmpty(runtimeStoreUrl))
                            {
                                WDA.NJ(BIN.N(252146), new object[0]);
                                return;
                            }
                            IL.PW(runtimeStoreUrl);
                            // After handing off to the store URL, all flags are cleared so the
                            // finally block does nothing beyond AWA.amn.
                            application.UpdateAvailable = false;
                            updated = false;
                            statusChanged = false;
                            return;
                        }
                        bool storeUpdateRequired;
                        // A mandatory store update stops the apply whether or not a URL exists. An
                        // optional one logs or opens the URL, then continues with the rest of the
                        // apply.
                        if (IsStoreUpdateAvailable(received, out storeUpdateRequired))
                        {
                            string storeUrl = GetStoreUrl(received);
                            if (string.IsNullOrEmpty(storeUrl))
                            {
                                if (storeUpdateRequired)
                                {
                                    WDA.NJ(BIN.N(252146), new object[0]);
                                    ResetUpdateFlags(application, ref updated, ref statusChanged);
                                    return;
                                }
                                WDA.X(BIN.N(252512), new object[0]);
                            }
                            else
                            {
                                IL.PW(storeUrl);
                                if (storeUpdateRequired)
                                {
                                    ResetUpdateFlags(application, ref updated, ref statusChanged);
                                    return;
                                }
                            }
                        }
                        // Settings are applied to the application and GTA.MitaDex before the data,
                        // so they take effect even when the data merge makes no change.
                        UpdateNotificationSetting(received, application);
                        UpdateUpdateUrl(received);
                        UpdateImageUrl(received);
                        UpdateUsageUrl(received);
                        // An empty DeploymentId marks a first deployment. Prefixed tables and
                        // files are split out by T, and the rest of the set is saved whole instead
                        // of merged.
                        if (application.DeploymentId == Guid.Empty)
                        {
                            WDA.R(BIN.N(252678), new object[0]);
                            T(deployment, application);
                            SaveDataSet(deployment, FNA.ch_, ZLA.H.T, application);
                            // When a different application is current in GTA.MitaDex.NA, the
                            // repository call replaces the local application reference through its
                            // out parameter, and the rest of Q works on the replacement.
                            if (GTA.MitaDex.NA != null && !GTA.MitaDex.NA.DrawingNo.Equals(application.DrawingNo, StringComparison.OrdinalIgnoreCase))
                            {
                                _repository.KA(deployment, application, out application, new ProgressCallback(FNA.NA));
                            }
                            if (IL.YN.SingleAppMode && !string.IsNullOrEmpty(IL.YN.YN) && !AWA.amm((ApplicationInfo)null, IL.YN.YN))
                            {
                                // The callback creates an empty text file at the path it is given.
                                // This runs only in single-app mode when AWA.amm reports false for
                                // IL.YN.YN.
                                AWA.Z((ApplicationInfo)null, IL.YN.YN, path => File.CreateText(path).Close(), false);
                            }
                            updated = true;
                        }
                        else
                        {
                            // A later deployment counts as updated only when ApplyDeployment saved
                            // something, meaning it returned a non-null set.
                            updated = ApplyDeployment(deployment, application) != null;
                        }
                        UpdateLoggingSetting(application, received);
                        UpdateAnalyticsSetting(application, received);
                        // The id and date from the package are recorded even when nothing changed,
                        // so the next download requests data after this deployment.
                        application.DeploymentId = received.Latest;
                        application.LatestDeploymentDate = received.LatestDeploymentDate;
                        _repository.SJ[application.DrawingNo] = application;
                        WDA.AJ(BIN.N(252743), new object[] { application.DeploymentId, application.DrawingNo, application.Name, FYA.J(started) });
                        _repository.GA();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including from ReadDeployment or the version helpers, nulls
                    // settings. The flags already set still drive the finally block.
                    settings = null;
                    WDA.X(BIN.N(252834), new object[] { ex });
                }
            }
            finally
            {
                // The finally block runs for every path inside the try, including the early
                // returns, so AWA.amn is applied to the package after each attempt.
                AWA.amn(application, FNA.ci_);
                if (updated || statusChanged)
                {
                    // If only the data changed (status untouched) and this is the application in
                    // GTA.MitaDex.NA, it is just flagged as updated. Otherwise IL.SN is called.
                    if (GTA.MitaDex.NA != null && GTA.MitaDex.NA.DrawingNo.Equals(application.DrawingNo, StringComparison.OrdinalIgnoreCase) && !statusChanged)
                    {
                        GTA.MitaDex.NA.UpdateAvailable = true;
                    }
                    else
                    {
                        IL.SN(application, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both mandatory-store exits in Q. It writes through ref so Q's finally block
        /// sees the cleared flags.
        /// </summary>
        private void ResetUpdateFlags(ApplicationInfo application, ref bool updated, ref bool statusChanged)
        {
            application.UpdateAvailable = false;
            updated = false;
            statusChanged = false;
        }

        /// <summary>
        /// Merges a non-first deployment into the stored data. It returns the set that was saved,
        /// or null when nothing was written. For example, a package holding only the three excluded
        /// tables returns null at once, and Q then reports no update.
        /// </summary>
        private DataSet ApplyDeployment(DataSet deployment, ApplicationInfo application)
        {
            YEA.J(BIN.N(252980), deployment);
            YEA.J(BIN.N(251587), application);
            WDA.R(BIN.N(86512), BIN.N(252993), new object[] { LAA.akv(deployment) });
            // The full-deployment flag comes from the settings table. When set, stored data is
            // cleared and replaced, not merged.
            bool fullDeployment = WWA.Z(WWA.T(deployment, BIN.N(251845), BIN.N(253016)));
            List<string> tableNames = deployment.Tables.Cast<DataTable>().Select(table => table.TableName).ToList();
            tableNames.Remove(BIN.N(253041));
            tableNames.Remove(BIN.N(107034));
            tableNames.Remove(BIN.N(251845));
            if (tableNames.Count < 1)
            {
                return null;
            }
            if (fullDeployment)
            {
                WDA.R(BIN.N(253058), new object[0]);
                AWA.amn(application, FNA.ch_);
                // A second flag in the settings table decides whether the extra stored item under
                // BIN.N(253162) is cleared or written with two fixed values.
                if (WWA.Z(WWA.T(deployment, BIN.N(251845), BIN.N(253129))))
                {
                    AWA.amn(application, BIN.N(253162));
                }
                else
                {
                    AWA.Z(application, BIN.N(253162), new string[] { BIN.N(244544), BIN.N(253173) });
                }
                T(deployment, application);
                tableNames.RemoveAll(name => name.StartsWith(BIN.N(254636)));
                // T has already removed the prefixed and special tables from deployment, so only
                // the remaining tables go into the main stored file.
                SaveDataSet(deployment, FNA.ch_, ZLA.H.T, application);
                return deployment;
            }
            int changes = 0;
            // Starts as an empty set so the SecurityException path has somewhere to read into. On
            // any other failure the error is logged and, as with a null from LoadDataSet, the
            // update aborts with an exception.
            DataSet current = new DataSet();
            try
            {
                current = LoadDataSet(FNA.ch_, ZLA.H.T, application);
            }
            catch (SecurityException)
            {
                WDA.R(BIN.N(253268), new object[0]);
                // The file is read directly into the empty set created above when LoadDataSet
                // raises SecurityException.
                AWA.Z(application, FNA.ch_, path => JNA.Y(File.OpenRead(path), current));
            }
            catch (Exception ex)
            {
                WDA.X(ex);
                current = null;
            }
            if (current == null)
            {
                throw new ApplicationException(BIN.N(253444));
            }
            // Files embedded in the package count as one change, so they alone are enough to
            // resave the current set.
            if (Z(deployment, application))
            {
                changes++;
            }
            // Table names are lowercased before the prefix test, while the single named table is
            // matched case-insensitively. Both kinds are copied into dataTables for the
            // application-level merge.
            List<string> dataTableNames = new List<string>(deployment.Tables.Cast<DataTable>()
                .Where(table => table.TableName.ToLowerInvariant().StartsWith(BIN.N(254659)) || table.TableName.Equals(BIN.N(235016), StringComparison.OrdinalIgnoreCase))
                .Select(table => table.TableName));
            using (DataSet dataTables = new DataSet())
            {
                foreach (string tableName in dataTableNames)
                {
                    LAA.PJ(tableName, deployment, dataTables, false);
                }
                // Each merger call returns a count of changes. Their sum with the files change
                // decides whether current is saved.
                changes += _merger.V(current, deployment);
                changes += _merger.H(dataTables, application);
            }
            if (changes > 0)
            {
                SaveDataSet(current, FNA.ch_, ZLA.H.T, application);
                return current;
            }
            return null;
        }

        private DataSet LoadDataSet(string fileName, J codec, ApplicationInfo application)
        {
            // Reads the stored set through GTA.MitaDex.ama, which can throw; ApplyDeployment
            // handles the SecurityException case separately.
            return GTA.MitaDex.ama(fileName, codec, application);
        }

        private void SaveDataSet(DataSet dataSet, string fileName, J codec, ApplicationInfo application)
        {
            // Logs the content summary from LAA.akv before every save, so each write of stored
            // data is traced.
            WDA.R(BIN.N(86512), BIN.N(253497), new object[] { LAA.akv(dataSet) });
            GTA.MitaDex.NA(dataSet, fileName, codec, application);
        }

        private void UpdateUsageUrl(ZRJ settings)
        {
            // The incoming URL is normalised through VOJ.C and compared case-insensitively. Only a
            // real difference is logged, applied to GTA.MitaDex and persisted with QDA.GJ.
            if (!VOJ.C(settings.UsageUrl, true).Equals(GTA.MitaDex.UsageUrl, StringComparison.InvariantCultureIgnoreCase))
            {
                WDA.JJ(BIN.N(253518), new object[] { GTA.MitaDex.UsageUrl, settings.UsageUrl });
                GTA.MitaDex.UsageUrl = VOJ.C(settings.UsageUrl, true);
                QDA.GJ(BIN.N(239294), GTA.MitaDex.UsageUrl);
            }
        }

        private void UpdateImageUrl(ZRJ settings)
        {
            // Same compare-normalise-persist pattern as the usage URL, under its own QDA.GJ key.
            if (!VOJ.C(settings.ImageUrl, true).Equals(GTA.MitaDex.ImageUrl, StringComparison.InvariantCultureIgnoreCase))
            {
                WDA.JJ(BIN.N(253577), new object[] { GTA.MitaDex.ImageUrl, settings.ImageUrl });
                GTA.MitaDex.ImageUrl = VOJ.C(settings.ImageUrl, true);
                QDA.GJ(BIN.N(239236), GTA.MitaDex.ImageUrl);
            }
        }

        private void UpdateUpdateUrl(ZRJ settings)
        {
            // Changes the UpdateUrl that later Q and U calls use to build the codec and the
            // download address.
            if (!VOJ.C(settings.UpdateUrl, true).Equals(GTA.MitaDex.UpdateUrl, StringComparison.InvariantCultureIgnoreCase))
            {
                WDA.R(BIN.N(253636), new object[] { GTA.MitaDex.UpdateUrl, settings.UpdateUrl });
                GTA.MitaDex.UpdateUrl = VOJ.C(settings.UpdateUrl, true);
                QDA.GJ(BIN.N(239209), GTA.MitaDex.UpdateUrl);
            }
        }

        private void UpdateNotificationSetting(ZRJ settings, ApplicationInfo application)
        {
            // Copies PushMessageEnabled, including any value re-read in Q, onto the application
            // only when it differs, and logs the new state.
            if (application.HasNotification != settings.PushMessageEnabled)
            {
                WDA.AJ(BIN.N(253697), new object[] { settings.PushMessageEnabled ? BIN.N(186368) : BIN.N(253750) });
                application.HasNotification = settings.PushMessageEnabled;
            }
        }

        private void UpdateAnalyticsSetting(ApplicationInfo application, ZRJ settings)
        {
            // Logs the old and new values before overwriting, and only when they differ.
            if (application.IsAnalyticsEnabled != settings.IsAnalyticsEnabled)
            {
                WDA.PJ(BIN.N(253767), new object[] { application.IsAnalyticsEnabled, settings.IsAnalyticsEnabled });
                application.IsAnalyticsEnabled = settings.IsAnalyticsEnabled;
            }
        }

        private void UpdateLoggingSetting(ApplicationInfo application, ZRJ settings)
        {
            // Takes IsLogsEnabled, which Q defaults to true when the package lacks that column.
            if (application.IsLoggingEnabled != settings.IsLogsEnabled)
            {
                WDA.PJ(BIN.N(253870), new object[] { application.IsLoggingEnabled, settings.IsLogsEnabled });
                application.IsLoggingEnabled = settings.IsLogsEnabled;
            }
        }

        private string GetStoreUrl(ZRJ settings)
        {
            // Maps null to empty so callers need only the IsNullOrEmpty check.
            return settings.GooglePlayUrl ?? string.Empty;
        }

        /// <summary>
        /// Clears UpdateRuntimeRequired when both versions parse and the required one is not newer.
        /// For example, required "1.2" against installed "1.2.0" clears it, because an undefined
        /// build part compares below 0. If either string fails to parse, the flag is left as
        /// received.
        /// </summary>
        private void CheckRuntimeVersion(ZRJ settings)
        {
            Version requiredVersion;
            Version installedVersion;
            string versionName = LK.G.PackageManager.GetPackageInfo(LK.G.PackageName, 0).VersionName;
            if (Version.TryParse(settings.RuntimeVersion, out requiredVersion) && Version.TryParse(versionName, out installedVersion) && requiredVersion <= installedVersion)
            {
                WDA.JJ(BIN.N(253969), new object[0]);
                settings.UpdateRuntimeRequired = false;
            }
        }

        /// <summary>
        /// Extracts a version from each string through a named regex group. Only when all three
        /// parse does it report anything. For example, installed 2.0, available 2.1 and required
        /// 1.9 give true with updateRequired false. Any missing version gives false for both.
        /// </summary>
        private bool IsStoreUpdateAvailable(ZRJ settings, out bool updateRequired)
        {
            YEA.J(BIN.N(254026), settings);
            Regex versionPattern = new Regex(BIN.N(254049), RegexOptions.Compiled);
            Version availableVersion = null;
            Version requiredVersion = null;
            Version installedVersion = null;
            string installedVersionName = LK.G.PackageManager.GetPackageInfo(LK.G.PackageName, 0).VersionName;
            if (versionPattern.IsMatch(installedVersionName))
            {
                Version.TryParse(versionPattern.Match(installedVersionName).Groups[BIN.N(245627)].Value, out installedVersion);
            }
            if (versionPattern.IsMatch(settings.AvailableStoreVersion))
            {
                Version.TryParse(versionPattern.Match(settings.AvailableStoreVersion).Groups[BIN.N(245627)].Value, out availableVersion);
            }
            if (versionPattern.IsMatch(settings.RequiredStoreVersion))
            {
                Version.TryParse(versionPattern.Match(settings.RequiredStoreVersion).Groups[BIN.N(245627)].Value, out requiredVersion);
            }
            if (installedVersion != null && availableVersion != null && requiredVersion != null)
            {
                // updateRequired may be true while the return value is false, when available is
                // not newer than installed. Q then skips the store branch entirely.
                updateRequired = requiredVersion.CompareTo(installedVersion) > 0;
                return availableVersion.CompareTo(installedVersion) > 0;
            }
            updateRequired = false;
            return false;
        }

        private bool UpdateStatus(ApplicationInfo application, ZRJ settings)
        {
            // Returns true only when the status code actually changes, which Q uses to force IL.SN
            // in its finally block.
            if (application.StatusCode == settings.ApplicationStatus)
            {
                return false;
            }
            application.StatusCode = settings.ApplicationStatus;
            WDA.PJ(BIN.N(254118), new object[] { settings.ApplicationStatus });
            return true;
        }

        private void ReadDeployment(DataSet deployment, MemoryStream stream)
        {
            byte[] data = stream.ToArray();
            // Data whose first two bytes are 80 and 75 is converted through ISA.J before being
            // read; anything else is read from the original stream. An empty or one-byte package
            // makes this indexing throw, and Q's catch handles it.
            if (data[0] == 80 && data[1] == 75)
            {
                using (MemoryStream unpacked = ISA.J(data))
                {
                    JNA.Y(unpacked, deployment);
                }
            }
            else
            {
                JNA.Y(stream, deployment);
            }
        }

        /// <summary>
        /// Writes the table as the stored file when none exists yet. Otherwise it loads the stored
        /// table, merges the incoming rows through LAA.JJ, and rewrites the file only when that
        /// reports changes.
        /// </summary>
        private void MergeStoredTable(DataTable table, ApplicationInfo application)
        {
            if (!AWA.amm(application, FNA.I))
            {
                GTA.MitaDex.NA(table, FNA.I, ZLA.H.T, application);
                return;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (DataTable stored = new DataTable(BIN.N(235016)))
                {
                    AWA.U(application, FNA.I, ZLA.H.T, stream);
                    stream.Position = 0L;
                    JNA.Y(stream, stored);
                    int changes = LAA.JJ(stored, table);
                    if (changes > 0)
                    {
                        GTA.MitaDex.NA(stored, FNA.I, ZLA.H.T, application);
                    }
                }
            }
        }

        /// <summary>
        /// Saves every table whose name has the BIN.N(254636) prefix to its own file, merges the
        /// special named table, and writes embedded files through Z. All of these are then removed
        /// from deployment, so a later whole-set save leaves them out. Returns true if any table
        /// was handled, otherwise whatever Z returned.
        /// </summary>
        public bool T(DataSet deployment, ApplicationInfo application)
        {
            YEA.J(BIN.N(254165), deployment);
            YEA.J(BIN.N(251587), application);
            List<string> savedTables = new List<string>();
            deployment.Tables.Cast<DataTable>()
                .Where(table => table.TableName.StartsWith(BIN.N(254636)))
                .All(table =>
                {
                    GTA.MitaDex.NA(table, table.TableName + BIN.N(251565), ZLA.H.T, application);
                    savedTables.Add(table.TableName);
                    return true;
                });
            if (deployment.Tables.Contains(BIN.N(235016)))
            {
                // The merge runs through AWA.Z as a callback, not by a direct call.
                AWA.Z(() => MergeStoredTable(deployment.Tables[BIN.N(235016)], application));
                savedTables.Add(BIN.N(235016));
            }
            bool filesSaved = Z(deployment, application);
            if (savedTables.Count > 0)
            {
                WDA.JJ(BIN.N(254178), new object[] { savedTables.Count, string.Join(BIN.N(133534), savedTables.ToArray()) });
                savedTables.ForEach(tableName => deployment.Tables.Remove(tableName));
            }
            if (savedTables.Count <= 0)
            {
                return filesSaved;
            }
            return true;
        }

        /// <summary>
        /// Writes each row of the files table through ZLA.H.T.I into a file named from the row,
        /// then removes the table. Returns true when the table had any rows, even if every row was
        /// skipped by IsRelativeFileName.
        /// </summary>
        public bool Z(DataSet deployment, ApplicationInfo application)
        {
            if (deployment.Tables.Contains(BIN.N(254221)))
            {
                DataTable filesTable = deployment.Tables[BIN.N(254221)];
                foreach (DataRow row in filesTable.Rows)
                {
                    string fileName = WWA.amu(row[BIN.N(235832)]);
                    if (!IsRelativeFileName(fileName))
                    {
                        continue;
                    }
                    string content = WWA.amu(row[BIN.N(254254)]);
                    // The content column is taken as text and encoded as UTF-8 before being passed
                    // through ZLA.H.T.I.
                    using (MemoryStream source = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                    {
                        source.Position = 0L;
                        using (MemoryStream target = new MemoryStream())
                        {
                            ZLA.H.T.I(source, target);
                            AWA.Z(application, string.Format(BIN.N(254263), fileName), target.ToArray(), false);
                        }
                    }
                }
                deployment.Tables.Remove(BIN.N(254221));
                return filesTable.Rows.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Null or empty names pass. Rooted paths fail, as does any name with a ".." segment split
        /// on either slash. For example, "a/../b" fails and "sub\x.txt" passes.
        /// </summary>
        private static bool IsRelativeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            if (Path.IsPathRooted(fileName))
            {
                return false;
            }
            return !fileName.Split('/', '\\').Any(segment => segment == "..");
        }

        /// <summary>
        /// Starts a background KRJ job that downloads the package for application into its cache
        /// under FNA.ci_ and sets UpdateAvailable on success. onUpdated runs after completion only
        /// when the download succeeded.
        /// </summary>
        public void U(ApplicationInfo application, Action onUpdated)
        {
            KRJ downloader = new KRJ();
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds since GTA.I. For example,
            // 1200 ms is under 3000, so the job waits 3000 ms before starting.
            int elapsed = (int)((DateTime.UtcNow.Ticks - GTA.I) / 10000L);
            if (elapsed < 3000)
            {
                downloader.DelayToStart = 3000;
            }
            downloader.WaitTimeForCompletion = 0;
            if (application == null || ReferenceEquals(application, ApplicationInfo.Empty))
            {
                WDA.R(BIN.N(254300), new object[0]);
                // The fallback writes Id and DrawingNo onto the shared ApplicationInfo.Empty
                // instance, so they remain set on Empty afterwards. A missing Id key falls back to
                // Guid.Empty.
                application = ApplicationInfo.Empty;
                application.Id = new Guid(IL.YN.Configuration[BIN.N(106637)] ?? Guid.Empty.ToString());
                application.DrawingNo = IL.YN.Configuration[BIN.N(88044)];
                WDA.X(BIN.N(254466), new object[] { application.Id, application.DrawingNo });
            }
            // Cleared before the job starts so the completion handler only sees true when this
            // download set it.
            application.UpdateAvailable = false;
            downloader.V += (sender, e) =>
            {
                // Returns without logging when the download produced no package, so cancellation
                // or errors are logged only if UpdateAvailable was somehow set.
                if (!application.UpdateAvailable)
                {
                    return;
                }
                if (e.Cancelled || e.Error != null)
                {
                    WDA.R(BIN.N(592716), new object[0]);
                    return;
                }
                if (onUpdated != null)
                {
                    try
                    {
                        onUpdated();
                    }
                    catch (Exception ex)
                    {
                        WDA.PJ(BIN.N(592773), new object[] { ex.ToString() });
                    }
                }
            };
            downloader.U(new KRJ.NRJ((progress, state) =>
            {
                string updateFile = null;
                try
                {
                    updateFile = Path.Combine(application.CacheFolder, FNA.ci_);
                    // The URL combines UpdateUrl, application Id and current DeploymentId, plus
                    // the installed package version, so the server can answer relative to what is
                    // installed.
                    string url = string.Format(BIN.N(592903), GTA.MitaDex.UpdateUrl, application.Id, application.DeploymentId);
                    string versionName = LK.G.PackageManager.GetPackageInfo(LK.G.PackageName, 0).VersionName;
                    url += string.Format(BIN.N(592934), versionName);
                    WDA.PJ(BIN.N(592959), new object[] { url });
                    AWA.Z(updateFile, 2, (string)null);
                    using (BBA client = new BBA())
                    {
                        DownloadProgressChangedEventHandler progressHandler = (sender, args) =>
                        {
                            // Download progress fills only the first 85 percent of the reported
                            // progress. For example, 50 percent downloaded shows as 42.
                            int percent = (int)(85f * (args.ProgressPercentage / 100f));
                            IL.YN.QN(percent, TCA.O[BIN.N(593604)]);
                        };
                        client.DownloadProgressChanged += progressHandler;
                        byte[] data = client.C(url);
                        client.DownloadProgressChanged -= progressHandler;
                        // Fewer than 5 bytes is treated as no package, leaving UpdateAvailable
                        // false so onUpdated is not called.
                        if (data == null || data.Length < 5)
                        {
                            application.UpdateAvailable = false;
                            WDA.PJ(BIN.N(593000), new object[] { application.Id, application.DeploymentId });
                            return;
                        }
                        AWA.Z(Path.Combine(application.CacheFolder, FNA.ci_), 2, (string)null);
                        AWA.Z(application, FNA.ci_, data, false);
                        application.UpdateAvailable = true;
                        WDA.PJ(BIN.N(593043), new object[] { application.Id, application.DeploymentId, VOJ.C((long)data.Length) });
                    }
                }
                catch (WebException)
                {
                    WDA.R(BIN.N(593106), new object[0]);
                }
                catch (HttpRequestException)
                {
                    WDA.R(BIN.N(593229), new object[0]);
                }
                catch (ThreadAbortException)
                {
                    WDA.R(BIN.N(593369), new object[0]);
                }
                catch (SocketException)
                {
                    WDA.R(BIN.N(593472), new object[0]);
                }
                catch (Exception ex)
                {
                    WDA.X(ex);
                    // Other failures delete the file through AWA.amj. updateFile is still null if
                    // the failure came before it was assigned.
                    AWA.amj(updateFile);
                }
            }), null);
        }
    }
}
