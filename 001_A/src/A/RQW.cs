/*
 * Fetches and applies application updates. D runs a background job that downloads an update
 * package into the application's aj_ cache entry. J later reads that entry, unzips it when needed,
 * turns it into a DataSet and applies it. J reads the first metadata row as MJW, syncs status,
 * notification, logging, analytics and URL settings, and checks the runtime and store versions; a
 * required store build can stop the apply early. The data tables are then either installed whole
 * (Q plus a full save) on a first deployment, or handled by ApplyUpdate, which saves the payload
 * whole on a full update and otherwise merges it through R and the IDW merger. Once J's try block
 * has started, its finally block deletes the aj_ entry, however the apply ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace A
{
    /// <summary>
    /// The attribute arguments name FRW and RegistrationType.Singleton. The fields below belong to
    /// the instance, and each J call rebuilds updateCodec before use.
    /// </summary>
    [  TV( AllMembers = true ) ]
    [ QWW( typeof( FRW ), Pelvedor.IoC.RegistrationType.Singleton, null ) ]
    internal sealed class RQW : FRW
    {
        # region Properties

        /// <summary>
        /// Used by J: KE on a first install, the U indexer keyed by DrawingNo to store the updated
        /// ApplicationInfo, and DE at the end of a successful apply.
        /// </summary>
        private readonly YRW applicationManager;
        /// <summary>
        /// Used only by ApplyUpdate's incremental path. Its D and R results are added to the change
        /// total that decides whether the merged dataset is saved.
        /// </summary>
        private readonly IDW dataMerger;
        #endregion
        /// <summary>
        /// Built in J from the update URL's scheme and authority. It is passed to UDE.Q only to
        /// read the downloaded aj_ entry, while stored datasets go through PME.Z.T.
        /// </summary>
        private QE updateCodec;
        #region Constructor

        /// <summary>
        /// Each dependency goes through RCE.I with its own HRV.W text before it is stored in a
        /// readonly field.
        /// </summary>
        public RQW( YRW applicationManager, IDW dataMerger )
        {
            RCE.I( HRV.W( 211441 ), applicationManager );
            RCE.I( HRV.W( 211478 ), dataMerger );

            this.applicationManager = applicationManager;
            this.dataMerger = dataMerger;
        }
        #endregion

        #region Interface Implentation

        /// <summary>
        /// Apply the downloaded update from the cache folder to the application.
        /// </summary>
        /// <param name="application">Application to be updated</param>
        /// <param name="updateInfo">Application Update information</param>
        public void J( Pelvedor.ApplicationInfo application, out MJW updateInfo )
        {
            RCE.I( HRV.W( 45286 ), application );
            // startTime feeds only SUE.I in the final message of a successful apply.
            DateTime startTime = DateTime.UtcNow;
            // These two flags drive the finally block, where any true value makes the app get
            // flagged or handed to SME.CW. CancelUpdate and the runtime-required branch clear
            // both, so nothing is reported.
            bool applicationUpdated = false,
                 statusChanged = false;

            // Without a downloaded aj_ entry there is nothing to apply. updateInfo becomes null
            // and J returns before the try, so the finally block and its deletion of the entry do
            // not run.
            if (! UDE.ang( application, JDE.aj_ ))
            {
                MV.C( HRV.W( 208424 ), application.DrawingNo );
                updateInfo = null;
                return;
            }
            // A malformed UpdateUrl throws UriFormatException here, outside the try, so it reaches
            // the caller and the aj_ entry is kept. When ILE.RE casts to 0, a fixed HRV.W address
            // is used instead.
            Uri updateUri = new Uri(ILE.MitaDex.UpdateUrl);
            if( (int)ILE.RE == 0 )
            {
                updateUri = new Uri(HRV.W(208580));
            }
            updateCodec = new QE( string.Format( HRV.W( 203294 ), updateUri.Scheme, updateUri.Authority, HRV.W(203319) ) );

            try
            {
                using( DataSet updateData = new DataSet() )
                {
                    using( MemoryStream updateStream = new MemoryStream() )
                    {

                        UDE.Q( application, JDE.aj_, updateCodec, updateStream );
                        // Rewinding matters for ReadUpdateData's non-zip branch, which reads the
                        // stream from its position. The zip branch uses ToArray, which ignores
                        // Position.
                        updateStream.Position = 0;

                        ReadUpdateData( updateData, updateStream );

                        MJW info = null;

                        // Only the first row of the metadata table becomes MJW. A payload without
                        // that table leaves info null and ends the apply below.
                        if (updateData.Tables.Contains(HRV.W(208659)))
                        {
                            info = KW.Z<MJW>( updateData.Tables[HRV.W(208659)], HRV.W(125601) ).FirstOrDefault();
                            // A false PushMessageEnabled from the mapped row is re-read from the
                            // raw column named by HRV.W(208674) through HW.T and HW.H, so a true
                            // value there wins.
                            if( info != null && !info.PushMessageEnabled )
                            {
                                info.PushMessageEnabled = HW.H( HW.T( updateData.Tables[HRV.W(208659)], new[] { HRV.W(208674) } ) );
                            }
                        }

                        // updateInfo is assigned before any later exit, so the caller gets the
                        // metadata even when a store or runtime check stops the apply. Only an
                        // exception resets it to null.
                        updateInfo = info;

                        // Returning here still runs the finally block, which deletes the aj_ entry
                        // while both flags are false.
                        if( info == null )
                        {
                            MV.EE( HRV.W( 208713 ), application.DeploymentId );
                            return;
                        }

                        // The value forced here is later copied into the application by
                        // UpdateLoggingSetting, and the analytics value below by
                        // UpdateAnalyticsSetting.
                        if ( !updateData.Tables[HRV.W(208659)].Columns.Contains(HRV.W(208873))) // missing columns means we update the settings manually till next update
                        {   // we still enable until updated.
                            info.IsLogsEnabled = true;
                        }

                        if ( !updateData.Tables[HRV.W(208659)].Columns.Contains(HRV.W(208900))) // missing columns means we update the settings manually till next update
                        {   // we still enable until updated.
                            info.IsAnalyticsEnabled = true;
                        }

                        // A changed status counts as an update even when no table changes, and it
                        // routes the finally block to SME.CW rather than just raising
                        // UpdateAvailable.
                        if( UpdateStatus( application, info ) )
                        {
                            applicationUpdated = true;
                            statusChanged = true;
                        }

                        // The interval is stored before any early return, so it takes effect even
                        // when the apply stops below.
                        MBE.DE( HRV.W(105696), info.UpdateCheckInterval );

                        // CheckRuntimeVersion can only clear UpdateRuntimeRequired, so the
                        // server's true value stands unless the installed version is shown to be
                        // new enough.
                        CheckRuntimeVersion( info );

                        // A required runtime update ends the apply: the store URL goes to SME.IV
                        // and both flags are cleared. Without a URL the method returns with
                        // whatever flags UpdateStatus set, so a status change is still reported.
                        if( info.UpdateRuntimeRequired )
                        {
                            string storeUrl = GetStoreUrl( info );
                            if( string.IsNullOrEmpty( storeUrl ) )
                            {
                                MV.EE( HRV.W( 208937 ) );
                                return;
                            }
                            SME.IV( storeUrl );

                            application.UpdateAvailable = false;
                            applicationUpdated = false;
                            statusChanged = false;
                            return;
                        }

                        bool
                            runtimeUpdateRequired = false;

                        // Three outcomes. If no newer store build exists, the apply continues. A
                        // newer optional build opens the store URL, or reports it missing, and
                        // continues. A newer required build opens the URL if there is one and
                        // cancels. For example, installed 1.4, available 1.6 and required 1.5 give
                        // true with runtimeUpdateRequired true, so the apply is cancelled.
                        if( IsStoreUpdateAvailable( info, out runtimeUpdateRequired ) )
                        {
                            string storeUrl = GetStoreUrl( info );
                            if( string.IsNullOrEmpty( storeUrl ) )
                            {
                                if( runtimeUpdateRequired )
                                {
                                    MV.EE( HRV.W(208937) );
                                    CancelUpdate( application, ref applicationUpdated, ref statusChanged );
                                    return;
                                }
                                MV.X( HRV.W( 209303 ) );
                            }
                            else
                            {
                                SME.IV( storeUrl );
                                if( runtimeUpdateRequired )
                                {
                                    CancelUpdate( application, ref applicationUpdated, ref statusChanged );
                                    return;
                                }
                            }
                        }

                        // Settings and URLs are applied before the tables, so they stay in effect
                        // even if the table work below throws.
                        UpdateNotificationSetting( info, application );
                        ApplyUpdateUrl( info );
                        UpdateImageUrl( info );
                        UpdateUsageUrl( info );

                        // An empty DeploymentId means nothing has been deployed for this app yet,
                        // so the payload is installed whole instead of merged.
                        if( application.DeploymentId == Guid.Empty )
                        {
                            MV.C( HRV.W( 209469 ) );

                            // Q must run first. It writes the separately stored tables and files,
                            // then removes them from updateData, so SaveDataSet puts only the
                            // remaining tables in the ai_ entry.
                            Q( updateData, application );

                            SaveDataSet( updateData, JDE.ai_, PME.Z.T, application );

                            if (ILE.MitaDex.YE != null)
                            {
                                // if the current update app is the same as what we got back then don't change
                                if (!ILE.MitaDex.YE.DrawingNo.Equals(application.DrawingNo, StringComparison.OrdinalIgnoreCase))
                                {
                                    // KE replaces application through its out argument, so the
                                    // assignments below and the finally block act on the instance
                                    // it returns.
                                    applicationManager.KE( updateData, application, out application, new Pelvedor.ProgressCallback( JDE.YE ) );
                                }
                            }

                            // In single-app mode, an empty file is created at the path in
                            // SME.XW.XW when UDE.ang reports it absent. The application argument
                            // is null in both calls.
                            if (SME.XW.SingleAppMode)
                            {
                                if (! string.IsNullOrEmpty( SME.XW.XW ) )
                                {
                                    if (! UDE.ang(null, SME.XW.XW))
                                    {
                                        UDE.J(null, SME.XW.XW, path => File.CreateText(path).Close(), false);
                                    }
                                }
                            }

                            // A first install counts as an update even when Q had nothing to write
                            // separately.
                            applicationUpdated = true;
                        }
                        else
                        {
                            // ApplyUpdate returns null when nothing changed, so only real changes
                            // set the flag.
                            applicationUpdated = ApplyUpdate( updateData, application ) != null;
                        }

                        UpdateLoggingSetting( application, info );
                        UpdateAnalyticsSetting( application, info );

                        // The deployment fields are copied only after the tables are applied. If
                        // ApplyUpdate throws they keep their old values, and D's next URL carries
                        // the old DeploymentId.
                        application.DeploymentId = info.Latest;
                        application.LatestDeploymentDate = info.LatestDeploymentDate;

                        applicationManager.U[application.DrawingNo] = application;

                        MV.IE( HRV.W( 209534 ), application.DeploymentId, application.DrawingNo, application.Name, SUE.I( startTime ) );

                        applicationManager.DE();
                    }
                }
                return;
            }
            catch( Exception ex )
            {
                // Every failure, including ApplyUpdate's ApplicationException, stops here:
                // updateInfo becomes null and the exception goes to MV.X instead of the caller.
                updateInfo = null;
                MV.X( HRV.W( 209625 ), ex );
            }
            finally
            {
                // The package is deleted on every exit from the try, success or failure, so a bad
                // package is not applied again from the cache and D has to download a fresh one.
                UDE.anh( application, JDE.aj_ );
                // For example, when ILE.MitaDex.YE is this same app and only data changed, just
                // its UpdateAvailable is raised. A status change, a different app, or no current
                // app goes to SME.CW instead.
                if ( applicationUpdated | statusChanged )
                {
                    if (ILE.MitaDex.YE != null)
                    {
                        if (ILE.MitaDex.YE.DrawingNo.Equals(application.DrawingNo, StringComparison.OrdinalIgnoreCase) && ! statusChanged)
                        {
                            ILE.MitaDex.YE.UpdateAvailable = true;
                        }
                        else
                        {
                            SME.CW(application, false, false);
                        }
                    }
                    else
                    {
                        SME.CW(application, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by J's two required-build paths. The ref parameters clear J's own locals, so the
        /// finally block neither flags nor hands off the app.
        /// </summary>
        private void CancelUpdate( Pelvedor.ApplicationInfo application, ref bool applicationUpdated, ref bool statusChanged )
        {
            application.UpdateAvailable = false;
            applicationUpdated = false;
            statusChanged = false;
        }

        /// <summary>
        /// Copy tables from updated dataset to current application
        /// </summary>
        /// <param name="updateData">Updated Application dataset</param>
        /// <param name="application">Application information</param>
        /// <returns>The updated application dataset, or null when nothing was changed.</returns>
        private DataSet ApplyUpdate( DataSet updateData, Pelvedor.ApplicationInfo application )
        {
            RCE.I(HRV.W(115524), updateData);
            RCE.I(HRV.W(45286), application);

            MV.C(HRV.W(14121), HRV.W(209771), KW.ads(updateData));

            // The full-update flag is read from column HRV.W(209794) of the metadata table through
            // HW.T and HW.H.
            bool
                fullUpdate = HW.H( HW.T( updateData, HRV.W( 208659 ), HRV.W( 209794 ) ) );

            List<string>
                tableNames = updateData.Tables.Cast< DataTable >().Select( table => table.TableName ).ToList();

            // These three table names are not counted as data and stay in updateData. A payload
            // holding nothing else, such as metadata alone, returns null, which J treats as no
            // data update.
            tableNames.Remove( HRV.W(209819) );
            tableNames.Remove( HRV.W(24883) );
            tableNames.Remove( HRV.W(208659) );

            if( tableNames.Count < 1 )
            {
                return null;
            }

            // A full update replaces instead of merging. The stored ai_ entry is deleted, the
            // HRV.W(209940) entry is either deleted or passed a two-string array depending on a
            // second metadata flag, and the whole payload is saved after Q has split off its
            // separate tables.
            if( fullUpdate )
            {
                MV.IE( HRV.W( 209836 ) );
                UDE.anh( application, JDE.ai_ );
                if (HW.H(HW.T(updateData, HRV.W(208659), HRV.W(209907))))
                {
                    UDE.anh( application, HRV.W(209940) );
                }
                else
                {
                    UDE.J( application, HRV.W( 209940 ), new[] { HRV.W(97871), HRV.W( 209951 ) } );
                }

                Q( updateData, application );

                tableNames.RemoveAll( name => name.StartsWith( HRV.W(217647) ) );
                SaveDataSet( updateData, JDE.ai_, PME.Z.T, application );
                // Returning the payload, which is never null, makes J count a full update as
                // applied even when Q wrote nothing.
                return updateData;
            }

            int changes = 0;

            // currentData starts as an empty DataSet so the SecurityException fallback has a
            // target, since the failed LoadDataSet call never assigned one.
            DataSet currentData = new DataSet();

            try
            {
                currentData = LoadDataSet( JDE.ai_, PME.Z.T, application );
            }
            catch( SecurityException )
            {
                MV.C( HRV.W( 210046 ) );
                // The fallback reads the raw ai_ entry through OW.C straight into that empty
                // DataSet, without the PME.Z.T codec.
                UDE.J( application, JDE.ai_, path => OW.C( File.OpenRead( path ), currentData ) );
            }
            catch( Exception ex )
            {
                // Any other load failure nulls currentData, which becomes the ApplicationException
                // below. J catches it, and the aj_ entry is still deleted.
                MV.X( ex );
                currentData = null;
            }


            if ( currentData == null )
            {
                throw new ApplicationException(HRV.W(210222));
            }

            // Files are copied first. R also removes the files table, so the merger below never
            // sees it.
            if (R(updateData, application))
            {
                changes++;
            }

            // File tables are those whose lower-cased name starts with HRV.W(569242), plus the
            // table matching HRV.W(9901) ignoring case, the name Q hands to UpdateTriggers.
            var fileTableNames = new List<string>(updateData.Tables.Cast<DataTable>().Where(table => table.TableName.ToLowerInvariant().StartsWith(HRV.W(569242)) || table.TableName.Equals(HRV.W(9901), StringComparison.OrdinalIgnoreCase)).Select(table => table.TableName));

            using( var fileDataSet = new DataSet() )
            {
                foreach (var tableName in fileTableNames)
                {
                    KW.Z( tableName, updateData, fileDataSet, false );
                }

                // Both merge counts are summed with the file copy. For example, 2 from D, 0 from R
                // and 1 from the copy give 3, so the dataset is saved.
                changes += dataMerger.D(currentData, updateData);
                changes += dataMerger.R(fileDataSet, application);
            }

            // A total of zero leaves the stored ai_ entry untouched and returns null.
            if( changes > 0 )
            {
                SaveDataSet( currentData, JDE.ai_, PME.Z.T, application );
                return currentData;
            }

            return null;
        }

        /// <summary>
        /// Load a stored dataset of the application.
        /// </summary>
        /// <param name="fileName">File name used to get the dataset information</param>
        /// <param name="codec">Codec used to read the file</param>
        /// <param name="application">Application information</param>
        private DataSet LoadDataSet( string fileName, QE codec, Pelvedor.ApplicationInfo application )
        {
            // No exception is handled here. ApplyUpdate catches SecurityException separately from
            // all other failures.
            return ILE.MitaDex.amu( fileName, codec, application );
        }

        /// <summary>
        /// Store a dataset of the application.
        /// </summary>
        /// <param name="data">Dataset to be stored</param>
        /// <param name="fileName">File name used to store the dataset</param>
        /// <param name="codec">Codec used to write the file</param>
        /// <param name="application">Application information</param>
        private void SaveDataSet( DataSet data, string fileName, QE codec, Pelvedor.ApplicationInfo application )
        {
            // KW.ads of the outgoing dataset goes to MV.C before ILE.MitaDex.YE writes it under
            // fileName.
            MV.C( HRV.W( 14121 ), HRV.W( 210275 ), KW.ads( data ) );
            ILE.MitaDex.YE( data, fileName, codec, application );
        }

        private void UpdateUsageUrl( MJW info )
        {
            // The incoming URL is normalized by DF.V and compared case-insensitively with the
            // stored one, so a change only in letter case is not written. A real change is set on
            // ILE.MitaDex and persisted through MBE.DE.
            string usageUrl = DF.V( info.UsageUrl, true );
            if( ! string.Equals( usageUrl, ILE.MitaDex.UsageUrl, StringComparison.InvariantCultureIgnoreCase ) )
            {
                MV.Y( HRV.W( 210296 ), ILE.MitaDex.UsageUrl, info.UsageUrl );

                ILE.MitaDex.UsageUrl = DF.V( info.UsageUrl, true );
                MBE.DE( HRV.W( 92636 ), ILE.MitaDex.UsageUrl );
            }
        }

        private void UpdateImageUrl( MJW info )
        {
            // Same pattern as UpdateUsageUrl, for ImageUrl under its own MBE.DE key.
            string imageUrl = DF.V( info.ImageUrl, true );
            if( ! string.Equals( imageUrl, ILE.MitaDex.ImageUrl, StringComparison.InvariantCultureIgnoreCase ) )
            {
                MV.Y( HRV.W( 210355 ), ILE.MitaDex.ImageUrl, info.ImageUrl );
                ILE.MitaDex.ImageUrl = DF.V( info.ImageUrl, true );
                MBE.DE( HRV.W( 92578 ), ILE.MitaDex.ImageUrl );
            }
        }

        private void ApplyUpdateUrl( MJW info )
        {
            // Same pattern again. The new UpdateUrl is used by the next download in D and by the
            // next codec J builds.
            string updateUrl = DF.V( info.UpdateUrl, true );
            if( ! string.Equals( updateUrl, ILE.MitaDex.UpdateUrl, StringComparison.InvariantCultureIgnoreCase ) )
            {
                MV.C( HRV.W( 210414 ), ILE.MitaDex.UpdateUrl, info.UpdateUrl );
                ILE.MitaDex.UpdateUrl = DF.V( info.UpdateUrl, true );
                MBE.DE( HRV.W( 92551 ), ILE.MitaDex.UpdateUrl );
            }
        }

        private void UpdateNotificationSetting( MJW info, Pelvedor.ApplicationInfo application )
        {
            // Only a differing value is written. The incoming value already includes J's fallback
            // read of the raw push column.
            if( application.HasNotification != info.PushMessageEnabled )
            {
                MV.IE( HRV.W( 210475 ), info.PushMessageEnabled ? HRV.W( 210545 ) : HRV.W( 210528 ) );
                application.HasNotification = info.PushMessageEnabled;
            }

        }

        private void UpdateAnalyticsSetting( Pelvedor.ApplicationInfo application, MJW info )
        {
            // Runs after the tables are applied. When the payload lacked the analytics column, J
            // has already forced info's value to true.
            if( application.IsAnalyticsEnabled != info.IsAnalyticsEnabled )
            {
                MV.G( HRV.W( 210560 ), application.IsAnalyticsEnabled, info.IsAnalyticsEnabled );
                application.IsAnalyticsEnabled = info.IsAnalyticsEnabled;
            }
        }

        private void UpdateLoggingSetting( Pelvedor.ApplicationInfo application, MJW info )
        {
            // Same rule as analytics: a missing logging column has already forced IsLogsEnabled to
            // true.
            if( application.IsLoggingEnabled != info.IsLogsEnabled )
            {
                MV.G( HRV.W( 210663 ), application.IsLoggingEnabled, info.IsLogsEnabled );
                application.IsLoggingEnabled = info.IsLogsEnabled;
            }
        }

        private string GetStoreUrl( MJW info )
        {
            // A null URL becomes empty, so callers only need IsNullOrEmpty.
            return info.GooglePlayUrl ?? string.Empty;
        }

        private void CheckRuntimeVersion( MJW info )
        {
            string
                installedVersionName = TR.D.PackageManager.GetPackageInfo( TR.D.PackageName, 0 ).VersionName;

            // Version.TryParse needs at least major.minor. A runtime version of "2.1" against an
            // installed "2.3" clears the flag. "2.5", or an unparsable value such as "2", keeps
            // the server's flag.
            if( Version.TryParse( info.RuntimeVersion, out Version runtimeVersion ) )
            {
                if( Version.TryParse( installedVersionName, out Version installedVersion ) )
                {
                    if( runtimeVersion <= installedVersion )
                    {
                        MV.Y( HRV.W( 210762 ), installedVersion );
                        info.UpdateRuntimeRequired = false;
                    }
                }
            }

        }

        /// <summary>
        /// Get the newer version number, if exists.
        /// </summary>
        /// <param name="info">The updated metadata information for this app.</param>
        /// <param name="runtimeUpdateRequired">True when a runtime version upgrade is required from the available store and the version is higher than the major.minor currently used.</param>
        /// <returns>True when a newer version is available in the store.</returns>
        private bool IsStoreUpdateAvailable( MJW info, out bool runtimeUpdateRequired )
        {
            RCE.I( HRV.W( 210831 ), info );

            // The pattern and the group name both come from HRV.W. Only the captured group is
            // parsed, so text around a version in each string is ignored.
            Regex
                versionPattern = new Regex( HRV.W( 210854 ), RegexOptions.Compiled );

            Version
                requiredVersion = null,
                availableVersion = null,
                installedVersion = null;
            string installedVersionName = string.Empty;

            installedVersionName = TR.D.PackageManager.GetPackageInfo( TR.D.PackageName, 0 ).VersionName;

            if( versionPattern.IsMatch( installedVersionName ) )
            {
                Version.TryParse( versionPattern.Match( installedVersionName ).Groups[HRV.W( 98334 )].Value, out installedVersion );
            }

            if( versionPattern.IsMatch( info.AvailableStoreVersion ) )
            {
                Version.TryParse( versionPattern.Match( info.AvailableStoreVersion ).Groups[HRV.W( 98334 )].Value, out availableVersion );
            }

            if( versionPattern.IsMatch( info.RequiredStoreVersion ) )
            {
                Version.TryParse( versionPattern.Match( info.RequiredStoreVersion ).Groups[HRV.W( 98334 )].Value, out requiredVersion );
            }

            // All three versions must parse. If any fails, both results are false and J continues
            // as if no store build were newer.
            if( installedVersion != null && availableVersion != null && requiredVersion != null )
            {
                // CompareTo treats missing components as lower, so 1.5 counts as older than 1.5.0.
                runtimeUpdateRequired = requiredVersion.CompareTo( installedVersion ) > 0;
                return availableVersion.CompareTo( installedVersion ) > 0;
            }

            runtimeUpdateRequired = false;
            return false;
        }

        private bool UpdateStatus( Pelvedor.ApplicationInfo application, MJW info )
        {
            // Returns true only when the status differs, after copying it. J turns that into both
            // flags.
            if( application.StatusCode == info.ApplicationStatus )
            {
                return false;
            }

            application.StatusCode = info.ApplicationStatus;

            MV.G( HRV.W( 210923 ), info.ApplicationStatus );
            return true;
        }

        private void ReadUpdateData( DataSet data, MemoryStream stream )
        {
            // A payload shorter than two bytes throws IndexOutOfRangeException here, which J's
            // catch handles.
            byte[] content = stream.ToArray();

            if( content[0] == 80 && content[1] == 75 )
            {   // got zip file to decompress
                // The result of EXE.I is disposed once OW.C has filled the DataSet.
                using( var
                    unzipped = EXE.I( content ) )
                {
                    OW.C( unzipped, data );
                }
            }
            else
            {
                OW.C( stream, data );
            }
        }

        /// <summary>
        /// Merge the updated triggers into the triggers stored for the application.
        /// </summary>
        /// <param name="triggers">The updated triggers table.</param>
        /// <param name="application">Application information the triggers belong to.</param>
        private void UpdateTriggers( DataTable triggers, Pelvedor.ApplicationInfo application )
        {
            // With no stored triggers entry, the incoming table is saved as it is.
            if (! UDE.ang( application, JDE.J ) )
            {
                ILE.MitaDex.YE( triggers, JDE.J, PME.Z.T, application );
                return;
            }

            using( var stream = new MemoryStream() )
            {
                using( var storedTriggers = new DataTable( HRV.W( 9901 ) ) )
                {
                    UDE.Q( application, JDE.J, PME.Z.T, stream );
                    stream.Position = 0;

                    OW.C( stream, storedTriggers );

                    // KW.O returns the number of changes merged into storedTriggers. Only a
                    // positive count rewrites the entry.
                    if( KW.O( storedTriggers, triggers ) > 0 )
                    {
                        ILE.MitaDex.YE( storedTriggers, JDE.J, PME.Z.T, application );
                    }
                }
            }
        }

        /// <summary>
        /// Updates all out of date data tables.
        /// </summary>
        /// <param name="updateData">Updated Dataset containing all the data tables which needs to replace current tables.</param>
        /// <param name="application">Application information the tables belong to.</param>
        /// <returns>True if any table or file was updated in the current application.</returns>
        public bool Q( DataSet updateData, Pelvedor.ApplicationInfo application )
        {
            RCE.I( HRV.W( 210970 ), updateData );
            RCE.I( HRV.W( 45286 ), application );

            var updatedTables = new List<string>();

            // The All predicate always returns true, so it simply visits every table whose name
            // starts with the prefix, saving each as its own entry named by the table name plus
            // the HRV.W(108224) suffix. Removal waits until after this loop, because removing from
            // updateData.Tables while it is being enumerated would throw.
            updateData.Tables.Cast< DataTable >().Where( table => table.TableName.StartsWith( HRV.W(217647) ) )
                .All( table => { ILE.MitaDex.YE( table, table.TableName + HRV.W(108224), PME.Z.T, application ); updatedTables.Add( table.TableName ); return true; } );

            if( updateData.Tables.Contains( HRV.W( 9901 ) ) )
            {
                // The triggers table is listed as updated even when UpdateTriggers finds no
                // change.
                UDE.J( () => UpdateTriggers( updateData.Tables[HRV.W( 9901 )], application ) );
                updatedTables.Add( HRV.W( 9901 ) );
            }

            // R copies the files and removes the files table. Its result is kept apart from
            // updatedTables.
            bool
                filesCopied = R( updateData, application );

            if( updatedTables.Count > 0 )
            {
                MV.Y( HRV.W( 210983 ), updatedTables.Count, string.Join( HRV.W(4046), updatedTables.ToArray() ) );
                // Removing the handled tables keeps the later SaveDataSet calls in J and
                // ApplyUpdate from storing them again in ai_.
                updatedTables.ForEach( name => updateData.Tables.Remove( name ) );
            }

            // For example, two prefixed tables and no files give a count of 2, so the result is
            // true.
            return updatedTables.Count > 0 || filesCopied;
        }

        /// <summary>
        /// Moves any files from the update dataset to the app cache folder.
        /// </summary>
        /// <param name="updateData">Updated dataset that may contain files.</param>
        /// <param name="application">Application the files belong to.</param>
        /// <returns>True if any file was copied.</returns>
        public bool R( DataSet updateData, Pelvedor.ApplicationInfo application )
        {
            if (updateData.Tables.Contains(HRV.W(211026)))
            {
                var files = updateData.Tables[HRV.W(211026)];
                foreach (DataRow row in files.Rows)
                {
                    string
                        fileName = HW.aeo( row[HRV.W(10694)] ),
                        content = HW.aeo( row[HRV.W(211059)] );

                    string
                        relativePath = string.Format( HRV.W(211068), fileName );

                    if (!IsInsideCacheFolder(application, relativePath))
                    {
                        continue;
                    }

                    // The content's UTF-8 bytes pass through PME.Z.T.Q into target, and the result
                    // is written to relativePath.
                    using (var source = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                    {
                        source.Position = 0;

                        using (var target = new MemoryStream())
                        {
                            PME.Z.T.Q(source, target);

                            UDE.J(application, relativePath, target.ToArray(), false );
                        }
                    }
                }
                // The table is removed after the loop, so a second R call in the same update
                // returns false. The result counts rows, not files written, so skipped rows still
                // make it true.
                updateData.Tables.Remove(HRV.W(211026));
                return files.Rows.Count > 0;
            }

            return false;
        }

        private static bool IsInsideCacheFolder( Pelvedor.ApplicationInfo application, string relativePath )
        {
            // An empty CacheFolder means the current directory.
            string baseFolder = Path.GetFullPath( string.IsNullOrEmpty( application.CacheFolder ) ? "." : application.CacheFolder );
            // The trailing separator stops sibling prefixes from matching. Without it, base
            // "/c/app" would accept "/c/app2/x".
            if (!baseFolder.EndsWith( Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal ))
            {
                baseFolder += Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves "..", so "../x" under "/c/app/" becomes "/c/x" and fails the
            // test. An absolute relativePath replaces the base in Combine and passes only if it
            // lies inside.
            string targetPath = Path.GetFullPath( Path.Combine( baseFolder, relativePath ) );
            // The comparison is ordinal, so a path that differs only in letter case counts as
            // outside.
            return targetPath.StartsWith( baseFolder, StringComparison.Ordinal );
        }

        public void D( Pelvedor.ApplicationInfo application, Action callback )
        {
            ZQE
                updater = new ZQE();

            // ILE.I is subtracted from current ticks. If, say, 1200 ms have passed, under the 3000
            // ms limit, the job's start is delayed by 3000 ms.
            if (((DateTime.UtcNow.Ticks - ILE.I) / TimeSpan.TicksPerMillisecond) < 3000)  // 3 Seconds
            {
                updater.DelayToStart = 3000;
            }
            updater.WaitTimeForCompletion = 0;

            // A missing or Empty application is filled from configuration. An absent Id key gives
            // Guid.Empty, while a malformed one throws FormatException out of D.
            if (application == null || ReferenceEquals(application, Pelvedor.ApplicationInfo.Empty))
            {
                MV.C(HRV.W(211105));

                application = Pelvedor.ApplicationInfo.Empty;
                application.Id = new Guid(SME.XW.Configuration[HRV.W(12341)] ?? Guid.Empty.ToString());
                application.DrawingNo = SME.XW.Configuration[HRV.W(18961)];
                MV.X(HRV.W(211271), application.Id, application.DrawingNo);

            }

            updater.Q = application.DrawingNo;

            // The flag is reset before the job starts, so the completion handler sees true only
            // when this run wrote a package.
            application.UpdateAvailable = false;

            // Checks run in order: no package ends the handler, then cancellation or error does.
            // Otherwise the callback runs, and an exception from it ends the handler before the
            // final message.
            updater.H += (sender, args) =>
                   {
                       if (!application.UpdateAvailable)
                       {
                           MV.Y( HRV.W( 572688 ), updater.Q );
                           return;
                       }

                       if (args.Cancelled || args.Error != null)
                       {
                           MV.IE(HRV.W(572759), updater.Q);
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
                               MV.IE( HRV.W( 572804 ), updater.Q, ex.ToString() );
                               return;
                           }
                       }

                       MV.IE( HRV.W( 572857 ), updater.Q, application.DeploymentId );
                   };

            // The work delegate ends with UpdateAvailable telling the completion handler whether
            // the aj_ entry was written for J.
            updater.N
            (
                (progress, state) =>
               {
                   try
                   {
                       var
                           updateFile = System.IO.Path.Combine(application.CacheFolder, JDE.aj_);

                       // The URL is built from UpdateUrl, Id and DeploymentId, and the installed
                       // version name is appended below.
                       var
                           url = string.Format( HRV.W( 572940 ), ILE.MitaDex.UpdateUrl, application.Id, application.DeploymentId );

                       string
                           versionName;

                       versionName = TR.D.PackageManager.GetPackageInfo( TR.D.PackageName, 0 ).VersionName;

                       url += string.Format( HRV.W(572971), versionName );

                       using (var
                           client = new JPE())
                       {
                           System.Net.DownloadProgressChangedEventHandler progressHandler = ( sender, args ) =>
                           {
                               // Maps download progress from 0–100 onto 0–85. For example, 50
                               // gives 42 (42.5 truncated) and 100 gives 85.
                               int
                                   percentage = (int)(85f * (args.ProgressPercentage / 100f));

                               SME.XW.HW( percentage, KV.J[HRV.W(572645)] );
                           };

                           client.DownloadProgressChanged += progressHandler;

                           byte[]
                               data = client.R( url );

                           client.DownloadProgressChanged -= progressHandler;

                           // A null result or fewer than five bytes counts as no update, and the
                           // aj_ entry is not written.
                           if (data == null || data.Length < 5)
                           {
                               application.UpdateAvailable = false;
                               return;
                           }

                           // This is the entry J checks with UDE.ang, reads with UDE.Q and deletes
                           // in its finally block.
                           UDE.J( application, JDE.aj_, data, false );

                           application.UpdateAvailable = true;
                       }
                   }
                   catch (Exception ex)
                   {
                       // After an exception UpdateAvailable stays false, so the completion handler
                       // stops at its first check.
                       MV.G( ex );
                   }
               },
               null
            );

            return;
        }
        #endregion

    }
}
