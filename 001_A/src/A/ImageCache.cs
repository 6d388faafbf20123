/*
 * Keeps image bytes in a file-backed store and applies downloaded update packages to the cache
 * folder on disk. Download fetches a key relative to the base URL and records its folder, so
 * HasBeenUpdated can look for a completion marker there. UpdateWebDesigner queues a Web Designer
 * download under a fresh GUID key that maps, in pendingDownloads, to a target file. ActivateUpdate
 * later consumes that mapping and writes the bytes to the target. An id without a mapping is
 * instead treated as a zip package: it is extracted into a ".update" folder, stamped with a marker
 * file and swapped in for the live folder. pendingDownloads is always accessed under a lock on
 * itself. Success and failure are reported through the two public events.
 */
#region Using statements

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Pelvedor;
using A.K;

#endregion

namespace A
{
    sealed class ImageCache : CacheBase<string>
    {
        #region Constructor
        /// <summary>
        /// Store settings: 10 items in memory, file name Images.cache, an empty byte array as
        /// default, one-hour validity, and a converter that copies the memory stream to an array.
        /// The 8 and null are passed through unchanged.
        /// </summary>
        public ImageCache()
        {
            var maxItemsInCache = 10;
            var cacheSaveName = @"Images.cache";
            var cachedData = new byte[0];
            var validityPeriod = new TimeSpan(1, 0, 0);
            Cache = new SwappableMemoryCachedFileStore<string, byte[]>(maxItemsInCache,
                                                                cacheSaveName,
                                                                cachedData,
                                                                m => m.ToArray(),
                                                                validityPeriod,
                                                                8,
                                                                null
                                                                );
        }
        #endregion


        #region Private fields

        /// <summary>
        /// Marker file written into an update folder once its contents are in place; HasBeenUpdated
        /// tests for it.
        /// </summary>
        static readonly string LiveSnapShotName = "##live##";

        /// <summary>
        /// Static, so shared by every instance. It holds the id only while ActivateUpdate extracts
        /// and swaps folders, and the finally block resets it to empty.
        /// </summary>
        static string ActiveUpdateId = string.Empty;

        /// <summary>
        /// Maps a generated save key to its target, formatted "DataKey&amp;kind=/path". Entries are
        /// added by UpdateWebDesigner and removed by ActivateUpdate or by a removal request.
        /// </summary>
        readonly Dictionary<string, string> pendingDownloads = new Dictionary<string, string>();

        #endregion


        #region Services

        public SwappableMemoryCachedFileStore<string, byte[]> Cache
        {
            get; private set;
        }

        #endregion


        #region State

        /// <summary>
        /// Empty until the first Download call, so HasBeenUpdated returns false until then.
        /// </summary>
        string PathToMostRecent = string.Empty;
        #endregion
        

        #region Events

        /// <summary>
        /// Posted when the cache has been updated sucessfully
        /// </summary>
        public event EventHandler CacheUpdatedSuccessfully;

        /// <summary>
        /// Posted when the cache has updated with an error
        /// </summary>
        public event EventHandler CacheFailedToUpdate;

        /// <summary>
        /// The cache has been updated successfully.
        /// Responses on this event must be cheap/fast
        /// </summary>
        void CacheUpdated()
        {
            try
            {
                // A subscriber that throws is only logged as a warning, so the exception never
                // reaches the store's callback or ActivateUpdate.
                CacheUpdatedSuccessfully?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }
        }
        
        /// <summary>
        /// The cache was not updated, the exception is passed as sender
        /// </summary>
        /// <param name="Ex"></param>
        void CacheFailed(Exception Ex)
        {
            try
            {
                // EventHandler has no exception argument, so the exception travels as the sender.
                // It can be null when called from WebdesignerImagesUpdated.
                CacheFailedToUpdate?.Invoke(Ex, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }
        }
        #endregion


        #region public properties

        /// <summary>
        /// Returns the bytes of the cached file
        /// </summary>
        /// <param name="UrlAndKey"></param>
        /// <param name="ResetUrl"></param>
        /// <returns></returns>
        public byte[] Download(string UrlAndKey, bool ResetUrl = false)
        {
            // Example: UrlAndKey "a/b.png" gives CacheFolder/Images.cache/a/b.png.
            PathToMostRecent = Path.Combine(UBL.MitaDex.ActiveApplication.CacheFolder, @"Images.cache", UrlAndKey);

            var WebCommand = new WebCommand(string.Format("{0}/{1}", UBL.MitaDex.BaseUrl, UrlAndKey), UrlAndKey);
            // The method group resolves to the two-argument CacheUpdated overload, which sends
            // exceptions to CacheFailed and anything else to CacheUpdatedSuccessfully.
            var imageBytes = Cache.Get(UrlAndKey, WebCommand, this, ResetUrl, CacheUpdated);

            return imageBytes;
        }

        /// <summary>
        /// Check for the validity of the cached data
        /// </summary>
        public bool HasBeenUpdated
        {
            get
            {
                if (string.IsNullOrEmpty(PathToMostRecent))
                {
                    return false;
                }

                var versionFile = Path.Combine(PathToMostRecent, LiveSnapShotName);

                return File.Exists(versionFile);
            }
        }

        #endregion
        #region Handling updates
        /// <summary>
        /// Get the images for the WebDesigner, or for the app, after an update have been made
        /// </summary>
        /// <param name="DataKey"></param>
        /// <param name="TargetKey"></param>
        /// <param name="TargetTable"></param>
        public void UpdateWebDesigner(string DataKey, string TargetKey, string TargetTable)
        {
            try
            {
                string SaveKey = null;
                lock (pendingDownloads)
                {
                    // Normalisation example: DataKey "d1" with TargetKey "img\x.png" becomes
                    // "d1&kind=/img/x.png", and a null TargetKey becomes "d1&kind=/".
                    TargetKey = TargetKey ?? string.Empty;
                    TargetKey = TargetKey.Replace("\\", "/");
                    if (!TargetKey.StartsWith("/"))
                    {
                        TargetKey = "/" + TargetKey;
                    }

                    TargetKey = string.Format("{0}&kind={1}", DataKey, TargetKey);
                    // An empty TargetTable means removal rather than download. Pending entries for
                    // this target are dropped, with the comparison ignoring case, its temporary
                    // file is deleted, and nothing is fetched.
                    if (string.IsNullOrEmpty(TargetTable))
                    {
                        // Remove all with the value
                        if (pendingDownloads.ContainsValue(TargetKey))
                        {
                            // ToList collects the keys before any removal, because removing from a
                            // dictionary while it is being enumerated throws.
                            var RemoveKeys = (from pendingDownload in pendingDownloads
                                              where pendingDownload.Value.Equals(TargetKey, StringComparison.OrdinalIgnoreCase)
                                              select pendingDownload.Key).ToList();
                            RemoveKeys.ForEach(RemovePendingDownload);
                        }

                        RuntimeFileWriter.RemoveTemporaryFile(UBL.MitaDex.ActiveApplication, TargetKey);
                        return;
                    }

                    // A new 32-hex-digit GUID makes each request distinct, even when several
                    // requests point at the same target.
                    SaveKey = Guid.NewGuid().ToString("N");
                    pendingDownloads.Add(SaveKey, TargetKey);
                }

                // Runs outside the lock and forces a refresh. The entry stays pending until
                // ActivateUpdate is called with this SaveKey, and any exception is only logged.
                Cache.Get(SaveKey,
                            new WebCommand($"{UBL.MitaDex.WebDesignerUrl}/{TargetTable.Replace("\\", "/")}", SaveKey),
                             this,
                             true,
                             WebdesignerImagesUpdated
                          );
            }
            catch (Exception ex)
            {
                Logger.Error (ex);
            }
        }

        /// <summary>
        /// From the image server
        /// </summary>
        void CacheUpdated(object sender, CacheEventArgs N)
        {
            if (sender is Exception ex)
            {
                CacheFailed(ex);
                return;
            }

            CacheUpdated();
        }

        void RemovePendingDownload(string key)
        {
            var x = pendingDownloads.Remove(key);
        }

        void WebdesignerImagesUpdated(object sender, CacheEventArgs N)
        {
            // CacheFailedToUpdate is always raised here; the sender is null when the store did not
            // report an exception.
            CacheFailed(sender as Exception);
        }


        public void ActivateUpdate(string Id)
        {
            var restored = false;

            lock (pendingDownloads)
            {
                // The pending path: the entry is removed before the bytes are checked. Null or
                // empty data therefore drops the request without raising either event.
                if (pendingDownloads.ContainsKey(Id))
                {
                    var DependentKey = pendingDownloads[Id];
                    var _ = pendingDownloads.Remove(Id);

                    // restore the original file to the user
                    var MostRecent = Cache.Get(Id, null);
                    if (MostRecent == null || MostRecent.Length < 1)
                    {
                        Logger.Application("Update data error");
                        return;
                    }

                    // The bytes go to the file named by the target key; then success is raised,
                    // all still inside the lock.
                    RuntimeFileWriter.WriteSmallFile(UBL.MitaDex.ActiveApplication, DependentKey, MostRecent, false);

                    CacheUpdated();
                    return;
                }
            }

            // Any id without a pending entry is read as a zipped package from the store; a missing
            // entry ends the call silently.
            var RestoreData = Cache.Get(Id, null);

            if (RestoreData == null)
            {
                return;

            }

            Logger.Application("Preparing the arival of {0}", ((long)RestoreData.Length).FormatCode());

            var Level = UBL.MitaDex.ActiveApplication;

            var TargetFolder = Path.Combine(Level.CacheFolder, "Images.cache", Id);

            var UpdateFolder = TargetFolder + ".update";

            // An existing ".update" folder means an extraction for this id is already under way,
            // so the call stops without raising an event.
            if (Directory.Exists(UpdateFolder))
            {
                Logger.Application("Update already in progress");
                return;
            }

            ActiveUpdateId = Id;

            var SnapShot = Path.Combine(UpdateFolder, LiveSnapShotName);

            // The marker file exists before extraction starts, so it counts among the files
            // checked below.
            RuntimeFileWriter.AssureFile(SnapShot);

            try
            {
                using (var mntm = new MemoryStream(RestoreData))
                {
                    ZipHelpers.Decompress(mntm, UpdateFolder, true);
                }

                RuntimeFileWriter.WriteBulkFiles(UpdateFolder, true);

                void EstablishTheCachedDataBackup()
                {
                    // Writes a load time into the marker. The function is handed to
                    // RuntimeFileWriter.WriteBulkFiles rather than called directly.
                    File.WriteAllText(SnapShot, string.Format("Loaded and verified {0} on {1}", DateTime.Now, DateTime.UtcNow));
                }

                RuntimeFileWriter.WriteBulkFiles(EstablishTheCachedDataBackup);

                // At least two top-level files are required. The marker is one, so a package whose
                // top level holds no file of its own fails here, for example one containing only
                // subfolders.
                restored = new DirectoryInfo(UpdateFolder).EnumerateFiles().Count() >= 2;
            }
            catch (Exception ex)
            {
                CacheFailed(ex);
                restored = false;
            }
            finally
            {
                // The finally block runs after any catch, so the swap happens only when extraction
                // and the file check both succeeded.
                if (restored)
                {
                    // Only if we actually are ready to replace it
                    try
                    {
                        RuntimeFileWriter.WriteBulkFiles(MoveFolders);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning("Could not replace external folder");
                        restored = false;
                        CacheFailed(ex);
                    }
                }

                // After a successful swap the update folder no longer exists; after a failure this
                // removes the partial extraction.
                if (Directory.Exists(UpdateFolder))
                {
                    Directory.Delete(UpdateFolder, true);
                }

                ActiveUpdateId = string.Empty;
            }
            if (restored)
            {
                Logger.Debug("Images.cache", "Successfully applied update");
                CacheUpdated();
            }

            // The old folder is renamed to ".removed" before the new one moves in, then deleted. A
            // leftover ".removed" folder is cleared first, because Directory.Move throws when the
            // destination exists.
            void MoveFolders()
            {
                if (Directory.Exists(TargetFolder))
                {
                    var Move = TargetFolder + ".removed";
                    if (Directory.Exists(Move))
                    {
                        Directory.Delete(Move, true);
                    }

                    Directory.Move(TargetFolder, Move);
                    Directory.Move(UpdateFolder, TargetFolder);
                    Directory.Delete(Move, true);
                    return;
                }

                // With no live folder yet, the update folder simply becomes it.
                Directory.Move(UpdateFolder, TargetFolder);
            }
        }

        #endregion
    }
}
