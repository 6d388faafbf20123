/*
 * Serializes the application's cache-folder file work behind one shared lock; because C# locks are
 * re-entrant, methods that call each other while holding it, such as SaveEncryptedBlob into
 * SaveBlob or SaveBlob into CycleFile, do not deadlock. Names resolve through GetFileLocation to
 * the application's or the system cache folder, with user-bound files redirected per user in
 * hosted mode. Saves write a temporary file, then rename it into place, optionally rotating
 * numbered backups that RestoreFile rolls back. HandleError decides whether read and write
 * failures are swallowed, and further helpers merge, collapse and normalise directory trees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Linq;
using Newtonsoft.Json;
using System.ComponentModel.Design;

namespace Pelvedor {
    internal static class FileManager {

        /// <summary>
        /// Monitor-based and re-entrant on the owning thread; it only orders callers within this
        /// process.
        /// </summary>
        static object fileLock = new object();
        /// <summary>
        /// Backups SaveBlob keeps when asked: path.1 and path.2.
        /// </summary>
        private const int MAX_BACKUP_LEVEL = 2;    // BackupFile

        static string[] UserBound = new string[] { "settings.dat" };

        /// <summary>
        /// Applies only in hosted mode and only to names in UserBound, compared case-insensitively,
        /// so Settings.DAT also matches.
        /// </summary>
        static bool IsUserBound(string filename) {
            return AppData.IsHosted && UserBound.Contains(filename, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Default result is cache folder plus name. A user-bound name in hosted mode with
        /// usercachefolder set becomes usercachefolder/user.id (or unknown)/app Id/name, without
        /// the app segment for a null or Empty app; without that setting the shared path is kept
        /// and a warning logged.
        /// </summary>
        static string GetFileLocation(ApplicationInfo app, string filename) {
            var path = app != null ? app.CacheFolder : SystemInfo.CacheFolder;
            if (null == path) return null;                                          // should not happen

            // user bind
            if (IsUserBound(filename)) {
                if (string.IsNullOrEmpty(RuntimeBase.Base.SimulatorConfiguration["usercachefolder"])) {
                    Log.Warning("No usercache folder available in hosted environment. Files will be shared!");
                } else {
                    path = Path.Combine(RuntimeBase.Base.SimulatorConfiguration["usercachefolder"], SystemInfo.LoadSetting("user.id") ?? "unknown");
                    if (null != app && ApplicationInfo.Empty != app)
                        path = Path.Combine(path, app.Id.ToString());
                }
            }
            return Path.Combine(path, filename);
        }

        /// <summary>
        /// A plain name is checked at its resolved, possibly user-bound path; a name containing *
        /// is matched in the unbound cache folder, and a missing folder gives false.
        /// </summary>
        internal static bool BlobExists(ApplicationInfo app, string wildcard) {
            lock (fileLock) {
                if (!wildcard.Contains('*')) {
                    return File.Exists(GetFileLocation(app, wildcard));
                }

                var dInfo = new DirectoryInfo(Path.Combine(app != null ? app.CacheFolder : SystemInfo.CacheFolder));
                if (null == dInfo || dInfo.Exists == false) return false;
                return dInfo.GetFiles(wildcard).Select(file => file.Name).Count() > 0;
            }
        }

        /// <summary>
        /// With levels 2 and no newbackup: path.2 is deleted, path.1 moved to path.2, then path
        /// copied to path.1. A given newbackup is moved into path.1 instead, freeing its name;
        /// SaveBlob passes the original file this way. A missing source to back up makes the call a
        /// no-op.
        /// </summary>
        internal static void CycleFile(string path, int levels, string newbackup = null) {
            lock (fileLock) {
                if (newbackup == null) {
                    if (!File.Exists(path)) return;
                }
                else if (!File.Exists(newbackup)) return;

                string newbackup2 = string.Format("{0}.{1}", path, levels);            //  path.levels
                if (File.Exists(newbackup2)) {
                    File.Delete(newbackup2);
                }
                // Runs from the top level down so each move lands in a slot just emptied; levels
                // below 2 skip the loop and only refill path.1.
                for (int i = levels - 1; i > 0; i--) {
                    string backup = newbackup2;         // i + 1
                    newbackup2 = string.Format("{0}.{1}", path, i);                    // path.i
                    if (File.Exists(newbackup2)) {
                        File.Move(newbackup2, backup);     // path.(i+1)
                    }
                }
                // path.1
                if (newbackup != null)
                    File.Move(newbackup, newbackup2);
                else
                    File.Copy(path, newbackup2);
            }
        }

        internal static void DeleteBlob(ApplicationInfo app, string wildcard) {
            DeleteBlob(app, wildcard, null);
        }

        /// <summary>
        /// DeleteBlob(app, wildcard) passes null, hence the empty-array default. A wildcard lists
        /// matches in the unbound cache folder, drops excluded names case-insensitively and deletes
        /// the rest through DeleteSingleBlob, which resolves each name again.
        /// </summary>
        internal static void DeleteBlob(ApplicationInfo app, string wildcard, params string[] filesToExclude) {
            filesToExclude = filesToExclude ?? new string[0];
            lock (fileLock) {
                if (!wildcard.Contains('*')) {
                    DeleteSingleBlob(app, wildcard);
                    return;
                }

                new DirectoryInfo(Path.Combine(app != null ? app.CacheFolder : SystemInfo.CacheFolder)).GetFiles(wildcard)
                    .Where(file => !filesToExclude.Contains(file.Name, StringComparer.OrdinalIgnoreCase))
                    .Select(file => file.Name).ToList().ForEach(file => DeleteSingleBlob(app, file));
            }
        }

        /// <summary>
        /// A file that cannot be deleted is renamed to name.tmp, which a later call on the same
        /// name removes first; if the rename also fails, the file stays and only hosted mode logs
        /// it.
        /// </summary>
        internal static void DeleteSingleBlob(ApplicationInfo app, string name) {
            lock (fileLock) {
                var path = GetFileLocation(app, name);
                if (!File.Exists(path)) return;

                // Remove .tmp files when no longer used.
                if (File.Exists(path + ".tmp"))
                    File.Delete(path + ".tmp");

                // Try delete real file
                try { File.Delete(path); return; } catch { }

                // Can't delete, rename as .tmp.
                try { File.Move(path, path + ".tmp"); } catch {
                    if (AppData.IsHosted) {
                        Log.Warning("File '{0}' not deleted.", path);
                    }
                }
            }
        }

        internal static bool Exists(string path) {
            lock (fileLock) {
                return File.Exists(path);
            }
        }

        /// <summary>
        /// Only opening happens under the lock; the caller reads and disposes the reader outside
        /// it.
        /// </summary>
        internal static StreamReader OpenText(string path) {
            lock (fileLock) {
                return File.OpenText(path);
            }
        }


        /// <summary>
        /// A missing file leaves readData uncalled and raises nothing, so callers keep their
        /// defaults. Exceptions from readData are swallowed when hosted and rethrown otherwise.
        /// </summary>
        internal static void LoadBlob(ApplicationInfo app, string name, Action<string> readData) {
            lock (fileLock) {
                // Name can be absolute or relative.
                string path = File.Exists(name) ? name : GetFileLocation(app, name);

                if (File.Exists(path)) {
                    // Only try to read from existing files
                    try {
                        readData(path);
                        return;
                    }
                    catch (Exception ex) {
                        if (!HandleError(path, ex)) throw;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Rolls backups back one step: path.1 replaces the file, then path.2 moves to path.1,
        /// path.3 to path.2, up to the first missing level. Without path.1 the file is left alone.
        /// Exceptions are logged at info level and swallowed, so a partial restore can remain.
        /// </summary>
        internal static void RestoreFile(string filename) {
            if (string.IsNullOrWhiteSpace(filename)) return;

            string filename1 = string.Format("{0}.1", filename);
            try {
                lock (fileLock) {
                    if (File.Exists(filename1)) {
                        if (File.Exists(filename))
                            File.Delete(filename);
                        File.Move(filename1, filename);
                    }
                    else {
                        Log.Info("No backup for: {0}", filename);
                        return;
                    }

                    int backuplevel = 2;
                    string filename2 = string.Format("{0}.{1:D}", filename, backuplevel);
                    while (File.Exists(filename2)) {
                        File.Move(filename2, filename1);
                        filename1 = filename2;
                        backuplevel++;
                        filename2 = string.Format("{0}.{1:D}", filename, backuplevel);
                    }
                    Log.Info("Restored: {0}, {1:D} backups left.", filename, backuplevel);
                }
            }
            catch (Exception ex) {
                Log.Info(ex.ToString());
            }
        }

        /// <summary>
        /// True means swallow: a null exception or hosted mode; outside hosted mode callers
        /// rethrow.
        /// </summary>
        internal static bool HandleError(string filename, Exception problem) {
            if (null == problem) return true;
            if (!AppData.IsHosted) return false;

            return true;
        }

        /// <summary>
        /// Creates the parent directory, lets createData write initial content only when the file
        /// is missing and createData is given, then always calls writeData on that path, each
        /// failure going through HandleError.
        /// </summary>
        internal static void AppendBlob(ApplicationInfo app, string name, Action<string> writeData, Action<string> createData = null) {
            using (new PerformanceTimer("append:" + name)) {
                lock (fileLock) {
                    var path = GetFileLocation(app, name);
                    if (!Directory.Exists(Path.GetDirectoryName(path)))
                        Directory.CreateDirectory(Path.GetDirectoryName(path));

                    // if file doesn't exist it has to be freshly created with initial content.
                    if (!File.Exists(path) && (createData != null)) {
                        try {
                            createData(path);
                        }
                        catch (Exception ex) {
                            if (!HandleError(path, ex)) throw;
                        }
                    }
                    try {
                        writeData(path);
                    }
                    catch (Exception ex) {
                        if (!HandleError(path, ex)) throw;
                    }

                }
            }
        }

        /// <summary>
        /// A null crypto writes nothing; the ciphertext is built in memory and saved through
        /// SaveBlob without backups.
        /// </summary>
        internal static void SaveEncryptedBlob(ApplicationInfo app, string name, CoffeeEncryption crypto, MemoryStream plainStream) {
            if (null == crypto) return;

            lock (fileLock) {
                using (var encrypted = new MemoryStream()) {
                    crypto.EncryptStream(plainStream, encrypted);
                    encrypted.Position = 0;
                    FileManager.SaveBlob(app, name, encrypted.ToArray());
                }
            }
        }


        /// <summary>
        /// The temp name is name.NN.tmp, NN drawn from 00 to 99 until unused. Only after writeData
        /// succeeds is the current file moved into path.1 by CycleFile, or deleted without backup,
        /// and the temp file renamed over it, so a failed write leaves the original intact.
        /// </summary>
        internal static void SaveBlob(ApplicationInfo app, string name, Action<string> writeData, bool backup = false) {
            using (new PerformanceTimer("saveblob:" + name)) {
                lock (fileLock) {
                    if (null != app && !Directory.Exists(app.CacheFolder))
                        Directory.CreateDirectory(app.CacheFolder);

                    string originalFileName = GetFileLocation(app, name);

                    // Generate temporary file name
                    string fname;
                    do {
                        int rand = new Random((int)DateTime.UtcNow.Ticks).Next(100);
                        fname = originalFileName + string.Format(".{0:D2}.tmp", rand);
                    } while (File.Exists(fname));

                    try {
                        string dirfolder = Path.GetDirectoryName(fname);
                        if (!Directory.Exists(dirfolder))
                            Directory.CreateDirectory(dirfolder);

                        // Write to tempfile
                        try {
                            writeData(fname);
                        }
                        catch (Exception ex) {
                            // When not hosted, the rethrow lands in the outer catch below, which
                            // logs a warning and swallows it, so write failures surface only in
                            // the log.
                            if (!HandleError(fname, ex)) throw;
                            return;
                        }

                        if (backup) {
                            CycleFile(originalFileName, MAX_BACKUP_LEVEL, originalFileName);
                        }
                        else if (File.Exists(originalFileName)) {
                            File.Delete(originalFileName);
                        }
                        // Rename to correct name
                        File.Move(fname, originalFileName);

                        return;
                    }
                    catch (Exception ex) {
                        Log.Warning("SaveBlob failed [{0}]\n{1}", name, ex);
                    }
                    finally {
                        // Remove old file
                        try {
                            // After success the temp file was already renamed, so this only clears
                            // leftovers of a failed run.
                            if (File.Exists(fname))
                                File.Delete(fname);
                        }
                        catch { }
                    }
                }
            }
        }

        internal static void SaveBlob(ApplicationInfo app, string name, byte[] data, bool backup = false) {
            SaveBlob(app, name, (filename) => { File.WriteAllBytes(filename, data); }, backup);
        }

        /// <summary>
        /// A file absent from target is moved there; a clashing one is replaced only with
        /// overwrite, by moving the source to _name in target, deleting the old file and renaming
        /// _name over it. Without overwrite the clashing source file stays in source. Subfolders
        /// not starting with a dot are merged recursively, always with overwrite.
        /// </summary>
        internal static void MergeContents(DirectoryInfo source, DirectoryInfo target, bool overwrite = true) {
            lock (fileLock) {

                // Skip merge on the same folder.
                if (source.FullName.Equals(target.FullName))
                    return;

                if (!Directory.Exists(target.FullName)) {
                    try { Directory.CreateDirectory(target.FullName); } catch { }
                }
                foreach (FileInfo fi in source.GetFiles()) {
                    string targetFileName = Path.Combine(target.ToString(), fi.Name);

                    if (!File.Exists(targetFileName)) {
                        // No copy in target, move the file
                        fi.MoveTo(targetFileName);
                    }
                    else if (targetFileName.Equals(fi.FullName)) {
                        if (overwrite) {
                            // Executed to make sure that overwrite bahaviour is retained when a file system is case insensitive.
                            File.Delete(targetFileName);
                            fi.MoveTo(targetFileName);
                        }
                        // No overwrite.

                    }
                    else if (overwrite) {
                        // create a reserve location
                        string backupFile = Path.Combine(target.ToString(), "_" + fi.Name);
                        if (File.Exists(backupFile))
                            File.Delete(backupFile);

                        // Move the source to that target
                        fi.MoveTo(backupFile);

                        // remove target file.
                        File.Delete(targetFileName);

                        // Move the source to the target
                        File.Move(backupFile, targetFileName);
                    }

                }

                // Recursively merge subfolders
                source.GetDirectories().All(dir => {
                    if (dir.Name.StartsWith(".")) return true;
                    var subTarget = target.CreateSubdirectory(dir.Name);
                    MergeContents(dir, subTarget, true);
                    return true;
                });
            }
        }

        /// <summary>
        /// On SecurityException the file is copied in unchanged instead, both streams rewound
        /// first. Whenever the file exists plainStream ends at position 0 for the caller; a missing
        /// file leaves it untouched.
        /// </summary>
        internal static void LoadEncryptedBlob(ApplicationInfo app, string name, CoffeeEncryption crypto, MemoryStream plainStream) {
            lock (fileLock) {
                LoadBlob(app, name, (path) => {
                    using (var inStream = File.OpenRead(path)) {
                        try {
                            crypto.DecryptStream(inStream, plainStream);
                        }
                        catch (SecurityException) {
                            // probably trying to load plain text
                            inStream.Position = 0;
                            plainStream.Position = 0;
                            inStream.CopyTo(plainStream);
                            // we'll just pass the file inline;
                        }
                        finally {
                            plainStream.Position = 0;
                        }
                    }
                });
            }
        }


        /// <summary>
        /// Returns full paths of non-empty entries matching wildcard in the unbound cache folder,
        /// newest first, created within maxAge hours; older and zero-length entries are deleted
        /// unless keepfiles is set. Example: maxAge 8 at 12:00 UTC sets a 04:00 cutoff, and an
        /// entry created exactly at 04:00 counts as old. An empty wildcard returns an empty list.
        /// </summary>
        internal static List<string> CollectFiles(ApplicationInfo app, string wildcard, int maxAge = 8 /* hours */, bool keepfiles = false, int maxRetries = 3) {
            List<string> collected = new List<string>();
            string cacheFolder = app != null ? app.CacheFolder : SystemInfo.CacheFolder;
            if (string.IsNullOrEmpty(wildcard)) return collected;

            DateTime AgeCutoff = DateTime.UtcNow.AddHours(-maxAge);
            lock (fileLock) {
                new DirectoryInfo(cacheFolder).GetFileSystemInfos(wildcard).OrderByDescending(fsi => fsi.CreationTimeUtc)
                             .All(fsi => {
                                 if (fsi.CreationTimeUtc <= AgeCutoff) {
                                     if (!keepfiles) {
                                         try {
                                             fsi.Delete();
                                         }
                                         catch (IOException) { }
                                     }
                                     return true;      // ignore old files, even ones we cannot delete.
                                 }

                                 string filename = fsi.FullName;
                                 try {
                                     var fileInfo = new FileInfo(filename);
                                     if (fileInfo.Length < 1) {
                                         // zero-sized files
                                         if (!keepfiles) fsi.Delete();
                                         return true;
                                     }
                                     collected.Add(filename);
                                 }
                                 catch (IOException) {
                                     Log.Info("File '{0}' skipped because of IO error.", filename);
                                 }
                                 return true;
                             });
            }

            return collected;
        }

        /// <summary>
        /// Only for cache folders containing /Library/Caches: subfolders accepted by
        /// Validation.IsValidDrawingNo, or named designer, that are not fully uppercase get their
        /// uppercase name in two stages. Each is merged into _NAME and deleted, then _NAME is moved
        /// to NAME, so designer becomes _DESIGNER, then DESIGNER. The underscore stage avoids
        /// renaming a folder onto itself on a case-insensitive file system. Any exception is logged
        /// and ends the remaining steps.
        /// </summary>
        internal static void EnsureDataFolderFormat() {
            lock (fileLock) {
                // For non-apple platforms, no follow-up required.
                if (!SystemInfo.CacheFolder.Contains("/Library/Caches")) return;

                try {
                    List<string> killlist = new List<string>();
                    List<string> renamed = new List<string>();
                    new DirectoryInfo(SystemInfo.CacheFolder).GetDirectories()
                        .Where(dir => Validation.IsValidDrawingNo(dir.Name) || dir.Name.Equals("designer", StringComparison.InvariantCultureIgnoreCase))
                        .Where(dir => !dir.Name.Equals(dir.Name.ToUpperInvariant()))
                        .All(dir => {
                            // Create destination folder
                            DirectoryInfo target = new DirectoryInfo(Path.Combine(dir.Parent.FullName, "_" + dir.Name.ToUpperInvariant()));
                            MergeContents(dir, target);
                            renamed.Add(target.Name);
                            killlist.Add(dir.FullName);
                            return true;
                        });

                    if (killlist.Count > 0) {
                        killlist.ForEach(name => Directory.Delete(name, true));
                    }

                    if (renamed.Count > 0) {
                        renamed.ForEach(path => {
                            string targetName = Path.Combine(SystemInfo.CacheFolder, path.Remove(0, 1));
                            // Non-recursive Directory.Delete removes only an empty folder that
                            // already has the uppercase name; a non-empty one throws and ends the
                            // pass.
                            if (Directory.Exists(targetName)) Directory.Delete(targetName);

                            // Move to the proper folder
                            Directory.Move(Path.Combine(SystemInfo.CacheFolder, path), targetName);
                        });
                    }

                }
                catch (Exception ex) {
                    Log.Info(ex.ToString());
                }
            }
        }

        internal static int SetSkipBackupFlags(string startdir) {
            int count = 0;
            lock (fileLock) {
            }
            return count;
        }

        internal static void DeleteWhenExists(string path) {
            Arg.NotNullOrWhiteSpace("path", path);
            lock (fileLock) {
                if (File.Exists(path))
                    File.Delete(path);
            }
        }


        /// <summary>
        /// Lets a caller run several file steps under fileLock without another locked FileManager
        /// method interleaving in this process.
        /// </summary>
        internal static void PerformOperation(Action operation) {
            Arg.NotNull("operation", operation);
            lock (fileLock) {
                operation();
            }

        }

        /// <summary>
        /// Flattens chains of folders holding no files and one subfolder. Example with recursive:
        /// folder/a/b/file.txt walks to b, moves b's contents into folder, then deletes a with what
        /// remains. Without recursive one level is descended, so a's contents move up. Null, empty
        /// or missing folders are ignored; errors are logged and rethrown.
        /// </summary>
        internal static void CollapseSingleDirectories(string folder, bool recursive = false) {

            if (string.IsNullOrEmpty(folder)) return;
            if (!Directory.Exists(folder)) return;

            try {
                lock (fileLock) {
                    DirectoryInfo target = new DirectoryInfo(folder);
                    DirectoryInfo collapsing = target;
                    // Recursive collapse descends at most 5 levels, otherwise 1.
                    int dropOut = recursive ? 5 : 1;
                    int tracker = 0;
                    // ++tracker is evaluated only when the folder qualifies, so the walk stops
                    // after dropOut descents.
                    while (collapsing.GetFiles().Count() < 1 && collapsing.GetDirectories().Count() == 1 && ++tracker <= dropOut) {
                        collapsing = collapsing.GetDirectories().FirstOrDefault();
                    }

                    if (collapsing != target) {
                        int moved = 0;

                        // Prevent Movecollision
                        var dirname = target.GetDirectories().FirstOrDefault();
                        // An entry in collapsing named like target's sole subfolder would collide
                        // with it when moved up, so it is parked at name.001 (next number not
                        // taken by a file) until that subfolder is deleted, then moved back.
                        var dirfileinfo = collapsing.GetFileSystemInfos().FirstOrDefault(fsi => fsi.Name.Equals(dirname.Name, StringComparison.InvariantCultureIgnoreCase));

                        string tmpHolder = string.Empty;
                        if (null != dirfileinfo) {
                            int levels = 0;
                            tmpHolder = Path.Combine(target.FullName, dirfileinfo.Name + string.Format(".{0:D3}", ++levels));
                            while (File.Exists(tmpHolder)) {
                                tmpHolder = Path.Combine(target.FullName, dirfileinfo.Name + string.Format(".{0:D3}", ++levels));
                            }
                            if (dirfileinfo is DirectoryInfo)
                                Directory.Move(dirfileinfo.FullName, tmpHolder);
                            else
                                File.Move(dirfileinfo.FullName, tmpHolder);
                        }
                        collapsing.GetFiles().Where(fsi => !fsi.Name.Equals(dirname.Name, StringComparison.InvariantCultureIgnoreCase))
                                      .All(fsi => { File.Move(fsi.FullName, Path.Combine(target.FullName, fsi.Name)); moved++; return true; });

                        collapsing.GetDirectories().Where(fsi => !fsi.Name.Equals(dirname.Name, StringComparison.InvariantCultureIgnoreCase))
                                      .All(fsi => { Directory.Move(fsi.FullName, Path.Combine(target.FullName, fsi.Name)); moved++; return true; });


                        // Removes the top subfolder together with intermediate folders and
                        // anything not moved out.
                        dirname.Delete(true);

                        if (!string.IsNullOrEmpty(tmpHolder)) {

                            // It has to be moved back as it shadows a valid item.
                            if (dirfileinfo is DirectoryInfo)
                                Directory.Move(tmpHolder, Path.Combine(target.FullName, dirfileinfo.Name));
                            else
                                File.Move(tmpHolder, Path.Combine(target.FullName, dirfileinfo.Name));
                            moved++;
                        }



                    }
                }
            }
            catch (Exception ex) {
                Log.Warning("Could not collapse {0}: {1}", folder, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads a whole asset outside fileLock; any error is logged at debug level and returned as
        /// an empty string, indistinguishable from an empty asset.
        /// </summary>
        internal static string ReadResourceAsString(string filename) {
            try {
                using (var s = new StreamReader(Application.AssetManager.Open(filename))) {
                    return s.ReadToEnd();
                }
            }
            catch (Exception e) {
                Log.Debug("FileManager: Error reading resource as string: {0}", e.ToString());
                return string.Empty;
            }
        }
    }
}
