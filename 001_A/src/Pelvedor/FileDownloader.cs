/*
 * Downloads script content into the app cache in two ways: a whole package per guid, unzipped into
 * its own folder, and single files stored as blobs. Both go through one UrlCache with this object
 * as listener, so every finished request arrives in UrlDataUpdated, which tells them apart by
 * whether the id is in the downloads map. Download records its id in that map under a lock before
 * it sends the request, and UrlDataUpdated removes it under the same lock; any id not found there
 * is treated as a zip package. Results are reported through DataAvailable and DataError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pelvedor
{
    class FileDownloader:IUrlDataUpdated<string>
    {
        private static readonly string MARKER = "update.info";

        private static string unzipping = string.Empty;

        /// <summary>
        /// Folder of the last package asked for through GetFile; it stays empty until then, which
        /// makes IsAvailable false.
        /// </summary>
        private string ArchiveFolder;
        /// <summary>
        /// Maps each single-file request id to its target blob path, such as
        /// CustomJS/{srcguid}/js/app.js; every access locks on the dictionary itself.
        /// </summary>
        private Dictionary<string, string> downloads = new Dictionary<string, string>();

        public UrlCache<string, byte[]> Cache { get; private set; }
        public event EventHandler DataAvailable;
        public event EventHandler DataError;

        public FileDownloader()
        {
            ArchiveFolder = string.Empty;
            Cache = new UrlCache<string, byte[]>(
                                        10,
                                        "CustomJS",
                                        new byte[0],
                                        bytes => bytes.ToArray()
                                        );
        }


        /// <summary>
        /// Generates the output of a data collection operation
        /// </summary>
        /// <param name="guid">Guid of used Archive</param>
        /// <param name="forced">Forced download (ignore Cache)</param>
        /// <returns></returns>
        public byte[] GetFile(string guid, bool forced = false)
        {
            // This path is the same folder that UrlDataUpdated unpacks into for the same guid, so
            // IsAvailable can find the marker once the package is in place.
            ArchiveFolder = Path.Combine(AppData.MitaDex.DreamApp.CacheFolder, "CustomJS", guid);
            // Returns whatever the cache returns now; the unpacking happens in UrlDataUpdated when
            // the cache reports the guid as its id.
            return Cache.RequestData(guid,
                        new NetworkRequest(string.Format("{0}/documents/?id={1}",  AppData.MitaDex.BaseUrl, guid), guid),
                        this,
                        forced,
                        (error, request) =>
                        {
                            FireDataError(error as Exception);
                        });
        }

        public bool IsAvailable
        {
            get
            {
                if (string.IsNullOrEmpty(ArchiveFolder)) return false;
                // The marker is written only after a package unpacked fully, and it moves into
                // place with the package, so its presence means a complete package.
                return File.Exists(Path.Combine(ArchiveFolder, MARKER));
            }
        }
        /// <summary>
        /// Downloads the specified file.
        /// </summary>
        /// <param name="srcguid">Guid of main JS package</param>
        /// <param name="filename">The filename to save the file as</param>
        /// <param name="path">The path of the file in the cms</param>
        public void Download(string srcguid, string filename, string path)
        {
            try
            {
                string targetguid = null;             // Dictionary key
                lock (downloads)
                {
                    // Prepare target path
                    string target = (filename ?? string.Empty).Replace("\\","/");
                    if (!target.StartsWith("/")) target = "/" + target;
                    target = string.Format("CustomJS/{0}{1}",srcguid,target);
                    // An empty path means delete: every pending request for the same target,
                    // compared ignoring case, is dropped from the map, and then the blob is
                    // removed.
                    if (string.IsNullOrEmpty(path))
                    {
                        // Remove file
                        if (downloads.ContainsValue(target))
                        {
                             // ToList collects the matching keys first, because removing from the
                             // dictionary while enumerating it would throw.
                             downloads.Where( kvp => kvp.Value.Equals(target,StringComparison.OrdinalIgnoreCase))
                                      .Select(kvp => kvp.Key)
                                      .ToList()
                                      .ForEach(guid => downloads.Remove(guid));
                        }
                        FileManager.DeleteSingleBlob(AppData.MitaDex.DreamApp, target);
                        return; // Done
                    }
                    // Start download
                    targetguid = Guid.NewGuid().ToString("N");
                    downloads.Add(targetguid, target);
                }
                // Start request
                Cache.RequestData(targetguid,
                            new NetworkRequest(string.Format("{0}{1}", AppData.MitaDex.WebDesignerUrl, path.Replace("\\", "/")), targetguid),
                            this,
                            true,
                            (error, request) =>
                            {
                                FireDataError(error as Exception);
                            });
            }
            catch(Exception e)
            {
                Log.Error(e);
            }
        }

        private void FireDataError(Exception error)
        {
            try
            {
                // The exception is passed as the sender; exceptions thrown by handlers are logged
                // so they do not reach the cache callback.
                DataError?.Invoke(error, EventArgs.Empty);
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
            }
        }
        private void FireDataAvailable()
        {
            try
            {
                DataAvailable?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

        #region IUrlDataUpdated

        public void UrlDataUpdated(string id)
        {
            // Possiblly response from a file request
            bool completed = false;
            lock (downloads)
            {
                // Ids in the map are single-file downloads; anything else is handled further down
                // as a package.
                if (downloads.ContainsKey(id))
                {
                    string filename = downloads[id];
                    downloads.Remove(id);

                    byte [] data = Cache.GetData(id,null);
                    // An empty body saves nothing and raises no event; the id is already removed,
                    // so it will not match again.
                    if (data == null || data.Length < 1)
                    {
                        Log.Info("Source file is empty. Aborting");
                        return;
                    }
                    else FileManager.SaveBlob(AppData.MitaDex.DreamApp, filename, data);
                    FireDataAvailable();
                    return;
                }
            }

            byte[] result = Cache.GetData(id, null);
            if (result == null) return;           // No zip data received

            Log.Info("Received {0} package", Util.BytesSize(result.Length));

            var app = AppData.MitaDex.DreamApp;
            // zipdir is the live package folder; new content is built in zipdir.pending and
            // swapped in only when complete.
            string zipdir = app.CacheFolder + "/CustomJS/" + id;
            // Unzip in temp directory
            string updated = zipdir + ".pending";
            // A pending folder exists only while another unpack of the same id runs, because the
            // finally block below always deletes it.
            if (Directory.Exists(updated))
            {
                Log.Info("Already update pending. Aborting");
                return;
            }
            unzipping = id;
            string marker   = Path.Combine(updated, MARKER);
            FileManager.DeleteWhenExists(marker);
            try
            {
                using (MemoryStream ms = new MemoryStream(result))
                {
                    ZipUtils.Extract(ms, updated,true);
                }
                FileManager.CollapseSingleDirectories(updated, true);
                // Create marker
                FileManager.PerformOperation(() =>
                {
                    File.WriteAllText(marker, string.Format(
                                        "<?xml version=\"1.0\" ?><update installed=\"{0:yyyyMMdd:HHmmss.fff}\" utc=\"{1:yyyyMMdd:HHmmss.fff}\"/>",
                                        DateTime.Now,
                                        DateTime.UtcNow));
                    });
                // Done, check content
                completed = new DirectoryInfo(updated).EnumerateFiles().Count() >= 2;
            }
            catch (Exception e)
            {
                FireDataError(e);
                completed = false;
            }
            finally
            {
                if (completed)
                {
                    try
                    {
                        FileManager.PerformOperation(()=>
                        {
                            // Swap: the live folder moves to .old, the new one takes its place,
                            // and .old is deleted; if the second move fails, .old is moved back so
                            // the previous package stays live.
                            if (Directory.Exists(zipdir))
                            {
                                string olddir = zipdir + ".old";
                                if (Directory.Exists(olddir))
                                {
                                    Directory.Delete(olddir,true);
                                }
                                Directory.Move(zipdir, olddir);
                                try
                                {
                                    Directory.Move(updated, zipdir);
                                }
                                catch
                                {
                                    Directory.Move(olddir, zipdir);
                                    throw;
                                }
                                Directory.Delete(olddir,true);
                            }
                            else
                            {
                                Directory.Move(updated, zipdir);
                            }
                        });
                    }
                    catch
                    {
                        Log.Warning("Could not move update to ziplocation");
                        completed = false;
                    }
                }
                // This runs on every path, so a failed or rejected unpack leaves no pending folder
                // behind to block the next one.
                if (Directory.Exists(updated)) Directory.Delete(updated,true);
                unzipping = string.Empty;
            }
            if (completed)
            {
                Log.InfoWithCategory("CustomJS","Package available");
                FireDataAvailable();
            }
        }

        #endregion
    }
}
