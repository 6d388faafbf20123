/*
 * Serializes work on per-application cache folders behind one shared lock, so that reads, writes,
 * deletes, backup rotation and folder merges in this process never interleave. GetFilePath
 * resolves every cached name either to the application's cache folder or to the system one. When
 * hosted, listed names are sent instead to a folder taken from the simulator configuration. Writes
 * go to a temporary sibling file that is moved over the target only after the write callback
 * succeeds, and numbered backups can be rotated first. Callback failures pass through the filter
 * Q(path, exception), which swallows them only when hosted; because the lock is reentrant, members
 * call one another while holding it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Pelvedor;
namespace A
{
    /// <summary>
    /// General functions to manipulate files in the cache folder.
    /// All access is synchronized through this class; within the simulator
    /// some files are redirected to the simulator's configured folder.
    /// Hence, use this class and do not access cached files via an alternate method.
    /// </summary>
    internal static partial class UCT
    {
        /// <summary>
        /// Number of numbered backup slots kept when a write with keepBackups rotates the old
        /// target.
        /// </summary>
        private const int BackupCount = 2;
        /// <summary>
        /// Names, compared case-insensitively, that are redirected to the simulator folder; this
        /// has effect only when AppData.IsHosted.
        /// </summary>
        private static string[] SimulatorFiles = new[] { BWU.J(245349) };
        /// <summary>
        /// The single lock taken by every member that touches the file system. A C# lock is
        /// reentrant, so nested calls such as X(..., compressor, target) calling Q(..., read) on
        /// the same thread do not deadlock.
        /// </summary>
        private static object SyncRoot = new object();

        #region Properties

        /// <summary>
        /// Outside the hosted case no name is treated as a simulator file.
        /// </summary>
        private static bool IsSimulatorFile(string fileName)
        {
            if (AppData.IsHosted)
                return SimulatorFiles.Contains(fileName, StringComparer.OrdinalIgnoreCase);

            return false;
        }

        /// <summary>
        /// Returns null when the chosen cache folder is null. Callers check that result or rely on
        /// File.Exists(null) being false.
        /// </summary>
        private static string GetFilePath(ApplicationInfo application, string fileName)
        {
            var folder = application != null ? application.CacheFolder : SystemInfo.CacheFolder;
            if (folder == null)
                return null;

            if (IsSimulatorFile(fileName))
            {
                // If the simulator folder setting is empty, the redirect is logged and the normal
                // cache folder is kept.
                if (string.IsNullOrEmpty(RuntimeBase.Base.SimulatorConfiguration[BWU.J(244647)]))
                    PET.O(BWU.J(244678));
                else
                {
                    // When the loaded setting is null, the fixed fallback name is used as the
                    // subfolder.
                    folder = Path.Combine(RuntimeBase.Base.SimulatorConfiguration[BWU.J(244647)], SystemInfo.LoadSetting(BWU.J(225564)) ?? BWU.J(155450));
                    // Only a real application gets its own subfolder, named by its Id; a null
                    // application or ApplicationInfo.Empty shares the base simulator folder.
                    if (application != null && application != ApplicationInfo.Empty)
                        folder = Path.Combine(folder, application.Id.ToString());
                }
            }

            var path = Path.Combine(folder, fileName);
            return path;
        }

        #endregion

        #region FileTransaction

        /// <summary>
        /// Rotates numbered backups of path, with slot 1 newest and slot count oldest. For count 3,
        /// slot 3 is deleted, slot 2 moves to 3 and slot 1 moves to 2. The current file is then
        /// copied into slot 1, or source is moved there when given. With count 1 the loop does
        /// nothing, so slot 1 is simply replaced.
        /// </summary>
        internal static void Q(string path, int count, string source = null)
        {
            lock (SyncRoot)
            {
                // Nothing is rotated when the file that would become the newest backup does not
                // exist, so existing slots stay untouched.
                if ((source == null && !File.Exists(path))
                    || (source != null && !File.Exists(source))) return;

                string backup = string.Format(BWU.J(138265), path, count);

                if (File.Exists(backup))
                    File.Delete(backup);

                for (int index = count - 1; index > 0; index--)
                {
                    // previous holds the slot one number higher, which was just emptied by the
                    // delete or the preceding move.
                    string previous = backup; backup = string.Format(BWU.J(138265), path, index);
                    if (File.Exists(backup))
                        File.Move(backup, previous);
                }

                // When the write path calls this with source equal to target, the live file is
                // moved and not copied. This leaves the target name free for the File.Move that
                // follows.
                if (source != null)
                    File.Move(source, backup);
                else
                    File.Copy(path, backup);
            }
        }

        /// <summary>
        /// Clears every file under the folder named by fileName, keeping none.
        /// </summary>
        internal static void amu(ApplicationInfo application, string fileName)
        {
            Q(application, fileName, (string[])null);
        }

        /// <summary>
        /// A cache folder loses all its files (subfolders included) except those named in except; a
        /// cache file is deleted as X does.
        /// </summary>
        internal static void Q(ApplicationInfo application, string fileName, string[] except)
        {
            lock (SyncRoot)
            {
                // Here fileName names a folder. If it is not a directory, the name is handled as a
                // single file and deleted through X.
                string folderPath = GetFilePath(application, fileName);
                if (folderPath == null || !Directory.Exists(folderPath))
                {
                    X(application, fileName);
                    return;
                }
                // Only files are removed, at any depth. The subfolders themselves stay in place,
                // now empty of the deleted files.
                foreach (var file in Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories))
                {
                    // Exceptions are matched on the bare file name, case-insensitively, so a kept
                    // name survives in any subfolder.
                    if (except == null || !except.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase))
                    {
                        amv(file);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a cache file. If the delete fails, for example while the file is open, the file
        /// is renamed to path plus a fixed suffix so that its name becomes free.
        /// </summary>
        internal static void X(ApplicationInfo application, string fileName)
        {
            lock (SyncRoot)
            {
                string path = GetFilePath(application, fileName);
                if (!File.Exists(path))
                    return;

                // A leftover renamed copy from an earlier failure is removed first; otherwise the
                // fallback move below would collide with it.
                if (File.Exists(string.Concat(path, BWU.J(244828))))
                    File.Delete(string.Concat(path, BWU.J(244828)));

                try
                {
                    File.Delete(path);
                }
                catch
                {
                    try
                    {
                        File.Move(path, string.Concat(path, BWU.J(244828)));
                    }
                    catch
                    {
                        // When the rename also fails, the file stays where it is. The failure is
                        // logged only when hosted and is otherwise silent.
                        if (AppData.IsHosted)
                            PET.O(BWU.J(244837), path);
                    }
                }
            }
        }

        internal static bool X(string path)
        {
            lock (SyncRoot)
                return File.Exists(path);
        }

        /// <summary>
        /// The lock covers only opening the file. The returned reader is used after the lock is
        /// released, and the caller must dispose it.
        /// </summary>
        internal static StreamReader amp(string path)
        {
            lock (SyncRoot)
                return File.OpenText(path);
        }

        /// <summary>
        /// Reads the file at the provided path and does something with the data;
        /// does nothing if no file is found
        /// </summary>
        /// <param name="application">The application whose cache folder holds the file</param>
        /// <param name="fileName">The name of the file to be read</param>
        /// <param name="read">
        /// Callback action so you can do something with the data
        /// </param>
        internal static void Q(ApplicationInfo application, string fileName, Action<string> read)
        {
            lock (SyncRoot)
            {
                string path;
                // A fileName that already exists as a path is used as it stands; otherwise it is
                // resolved inside the cache folder.
                if (!File.Exists(fileName))
                    path = GetFilePath(application, fileName);
                else
                    path = fileName;

                // A missing file means read is never invoked and nothing is reported.
                if (File.Exists(path))
                {
                    try
                    {
                        read(path);
                    }
                    catch (Exception ex)
                    {
                        // Q returns true when hosted, so the exception is swallowed; in any other
                        // case it is rethrown to the caller.
                        if (!Q(path, ex))
                            throw;
                    }
                }
            }
        }

        /// <summary>
        /// Restores path from its backups. The first backup replaces path, and then each numbered
        /// backup from index 2 upward moves down into the name just vacated. With the first backup
        /// and numbers 2 and 3 present: the first becomes path, 2 takes the first's name, 3 becomes
        /// 2, and the loop stops at index 4, which is logged.
        /// </summary>
        internal static void amq(string path)
        {
            // Null or whitespace paths are ignored. Any I/O exception below is logged rather than
            // thrown, so a partial shift is possible.
            if (string.IsNullOrWhiteSpace(path))
                return;

            string backup = string.Format(BWU.J(244884), path);
            try
            {
                lock (SyncRoot)
                {
                    if (File.Exists(backup))
                    {
                        if (File.Exists(path))
                            File.Delete(path);

                        File.Move(backup, path);
                    }
                    else
                    {
                        // Without a first backup there is nothing to restore, and path is left as
                        // it is.
                        PET.TJ(BWU.J(244895), path);
                        return;
                    }

                    int index = 2;
                    string next = string.Format(BWU.J(244932), path, index);
                    while (File.Exists(next))
                    {
                        File.Move(next, backup);
                        backup = next;
                        index++;
                        next = string.Format(BWU.J(244932), path, index);
                    }

                    PET.TJ(BWU.J(244951), path, index);
                }
            }
            catch (Exception ex)
            {
                PET.TJ(ex.ToString());
            }
        }

        /// <summary>
        /// Decides whether a callback exception is swallowed. It returns true for a null exception
        /// or when hosted, and false otherwise, which makes callers rethrow.
        /// </summary>
        internal static bool Q(string path, Exception exception)
        {
            if (exception == null)
                return true;

            if (!AppData.IsHosted)
                return false;

            var application = MRT.MitaDex == null ? ApplicationInfo.Empty : MRT.MitaDex.UT == null ? ApplicationInfo.Empty : MRT.MitaDex.UT;
            return true;
        }

        /// <summary>
        /// Makes sure the folder of the file exists. If the file is missing and a
        /// create callback is given, that callback is invoked first; afterwards the
        /// call back is invoked to perform an action on the file.
        /// </summary>
        /// <param name="application">The application whose cache folder holds the file</param>
        /// <param name="fileName">
        /// The name of the file to be read
        /// </param>
        /// <param name="read">
        /// Callback action so you can do something with the data
        /// </param>
        /// <param name="create">
        /// Callback action invoked when the file is missing
        /// </param>
        internal static void R(ApplicationInfo application, string fileName, Action<string> read, Action<string> create = null)
        {
            // Times the operation under a label built from fileName. The file's folder is created
            // first, so that create and read can use the path at once.
            using (new PerformanceTimer(BWU.J(245020) + fileName, false))
                lock (SyncRoot)
                {
                    var path = GetFilePath(application, fileName);
                    if (!Directory.Exists(Path.GetDirectoryName(path)))
                        Directory.CreateDirectory(Path.GetDirectoryName(path));

                    // Read still runs when the file is missing, either because no create callback
                    // was given or because a create failure was swallowed. Read must therefore
                    // handle an absent file.
                    if (!File.Exists(path))
                    {
                        // Files that are not present are materialized if action
                        // specified.
                        if (create != null)
                        {
                            try
                            {
                                create(path);
                            }
                            catch (Exception ex)
                            {
                                if (!Q(path, ex))
                                    throw;
                            }
                        }
                    }

                    try
                    {
                        read(path);
                    }
                    catch (Exception ex)
                    {
                        if (!Q(path, ex))
                            throw;
                    }
                }
        }

        /// <summary>
        /// Encrypts source into an in-memory buffer and writes the result through the byte-array
        /// overload without backups. A null compressor means nothing is written.
        /// </summary>
        internal static void Q(ApplicationInfo application, string fileName, CoffeeEncryption compressor, MemoryStream source)
        {
            if (compressor == null) return;

            lock (SyncRoot)
            {
                using (var buffer = new MemoryStream())
                {
                    compressor.EncryptStream(source, buffer);
                    buffer.Position = 0;
                    Q(application, fileName, buffer.ToArray(), false);
                }
            }
        }

        /// <summary>
        /// Replaces a cache file by writing a temporary sibling and moving it over the target. Any
        /// exception escaping the inner steps is logged by the outer catch and is not thrown to the
        /// caller.
        /// </summary>
        internal static void Q(ApplicationInfo application, string fileName, Action<string> write, bool keepBackups = false)
        {
            using (new PerformanceTimer(BWU.J(245035) + fileName, false))
                lock (SyncRoot)
                {
                    const int MaxSuffix = 100;
                    // Only an application's cache folder is created here; the system cache folder
                    // is assumed to exist.
                    var folder = SystemInfo.CacheFolder;
                    if (application != null)
                    {
                        if (!Directory.Exists(application.CacheFolder))
                            Directory.CreateDirectory(application.CacheFolder);
                        folder = application.CacheFolder;
                    }

                    var target = GetFilePath(application, fileName);
                    string temporary;
                    do
                    {
                        // The suffix is 0 to 99, drawn from a generator seeded with the current
                        // tick count. The loop repeats until the derived temporary name does not
                        // exist.
                        var suffix = new Random((int)DateTime.UtcNow.Ticks).Next(MaxSuffix);
                        temporary = target + string.Format(BWU.J(245054), suffix);
                    }
                    while (File.Exists(temporary));

                    try
                    {
                        var directory = Path.GetDirectoryName(temporary);
                        if (!Directory.Exists(directory))
                            Directory.CreateDirectory(directory);

                        try
                        {
                            write(temporary);
                        }
                        catch (Exception ex)
                        {
                            // Hosted: the failed write is dropped, the target stays unchanged and
                            // the finally block removes the partial temporary file. Otherwise the
                            // rethrow lands in the outer catch below and is only logged.
                            if (!Q(temporary, ex))
                                throw;
                            return;
                        }

                        // File.Move does not overwrite, so the target must be gone first. It is
                        // either rotated into backup slot 1 or deleted, and is absent until the
                        // move completes.
                        if (keepBackups)
                            Q(target, BackupCount, target);
                        else if (File.Exists(target))
                            File.Delete(target);

                        File.Move(temporary, target);
                    }
                    catch (Exception ex)
                    {
                        PET.O(BWU.J(245077), fileName, ex);
                    }
                    finally
                    {
                        // Removes the temporary file left by a failed write or move; cleanup
                        // errors are ignored.
                        try
                        {
                            if (File.Exists(temporary))
                                File.Delete(temporary);
                        }
                        catch { }
                    }
                }
        }

        internal static void Q(ApplicationInfo application, string fileName, byte[] data, bool keepBackups = false)
        {
            Q(application, fileName, path => File.WriteAllBytes(path, data), keepBackups);
        }

        #endregion

        #region Directory

        /// <summary>
        /// Merges source into target by moving every file and then recursing into each subfolder
        /// whose name lacks a fixed prefix. Source folders are left in place after their files are
        /// moved out. Recursive calls use the default overwrite of true.
        /// </summary>
        internal static void Q(DirectoryInfo source, DirectoryInfo target, bool overwrite = true)
        {
            lock (SyncRoot)
            {
                // The same full path on both sides means there is nothing to move.
                if (source.FullName.Equals(target.FullName))
                    return;

                // A failure to create target is ignored here; it then surfaces at the first file
                // move.
                if (!Directory.Exists(target.FullName))
                    try { Directory.CreateDirectory(target.FullName); } catch { }

                foreach (var file in source.GetFiles())
                {
                    var destination = Path.Combine(target.ToString(), file.Name);
                    if (!File.Exists(destination))
                        file.MoveTo(destination);
                    else
                        if (destination.Equals(file.FullName))
                        {
                            if (overwrite)
                            {
                                File.Delete(destination);
                                file.MoveTo(destination);
                            }
                        }
                        else
                            if (overwrite)
                            {
                                var temporary = Path.Combine(target.ToString(), BWU.J(134239) + file.Name);
                                if (File.Exists(temporary))
                                    File.Delete(temporary);

                                file.MoveTo(temporary);
                                File.Delete(destination);
                                File.Move(temporary, destination);
                            }
                }
                // All with a predicate that always returns true serves only to visit every
                // subfolder.
                source.GetDirectories().All(i =>
                {
                    if (i.Name.StartsWith(BWU.J(87698)))
                        return true;

                    Q(i, target.CreateSubdirectory(i.Name));
                    return true;
                });
            }
        }

        #endregion

        #region ZIP

        /// <summary>
        /// Loads a cache file into target through the read overload, so a missing file leaves
        /// target untouched. A SecurityException from decryption makes the raw bytes be copied
        /// instead, starting from the beginning of both streams.
        /// </summary>
        internal static void X(ApplicationInfo application, string fileName, CoffeeEncryption compressor, MemoryStream target)
        {
            lock (SyncRoot)
                Q(application, fileName, path =>
                {
                    using (var source = File.OpenRead(path))
                    {
                        try
                        {
                            try
                            {
                                compressor.DecryptStream(source, target);
                            }
                            catch (SecurityException)
                            {
                                source.Position = 0;
                                target.Position = 0;
                                source.CopyTo(target);
                            }
                        }
                        finally
                        {
                            // Target is rewound in every case where the file was read, so the
                            // caller can consume it from the start.
                            target.Position = 0;
                        }
                    }
                });
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Get files ordered from newer to older; files older than the given
        /// number of hours and empty files are deleted unless they are kept
        /// </summary>
        /// <param name="application">The application whose cache folder is searched</param>
        /// <param name="searchPattern">The search pattern of the files</param>
        /// <param name="maxAgeHours">The maximum age of the files in hours</param>
        /// <param name="keepFiles">Whether outdated and empty files are kept</param>
        /// <param name="reserved"></param>
        /// <returns>The paths of the files found</returns>
        internal static List<string> Q(ApplicationInfo application, string searchPattern, int maxAgeHours = 8, bool keepFiles = false, int reserved = 3)
        {
            var folder = application != null ? application.CacheFolder : SystemInfo.CacheFolder;

            var files = new List<string>();
            // An empty pattern returns an empty list without touching the disk.
            if (string.IsNullOrEmpty(searchPattern))
                return files;

            var expiry = DateTime.UtcNow.AddHours(-maxAgeHours);

            lock (SyncRoot)
                new DirectoryInfo(folder).GetFileSystemInfos(searchPattern).OrderByDescending(GetCreationTime).
                                     All(s =>
                {
                    if (s.CreationTimeUtc <= expiry)
                    {
                        if (!keepFiles)
                        {
                            try
                            {
                                s.Delete();
                            }
                            catch (IOException)
                            {
                                //file not found
                            }
                        }
                        return true;
                    }

                    var path = s.FullName;
                    try
                    {
                        // A matched directory is not a file. FileInfo.Length then throws
                        // FileNotFoundException, an IOException, so the entry is logged and left
                        // out of the list.
                        var info = new FileInfo(path);
                        if (info.Length < 1) //file is empty since last process shutdown
                        {
                            if (!keepFiles)
                                s.Delete();

                            return true;
                        }

                        files.Add(path);
                    }
                    catch (IOException)
                    {
                        PET.TJ(BWU.J(593223), path);
                    }
                    return true;
                });

            return files;
        }

        /// <summary>
        /// Clean up cached folders whose names are not upper case.
        ///
        /// The content of each such folder is moved into an upper case folder,
        /// the original folder is deleted and the new folder takes its place.
        /// </summary>
        internal static void Q()
        {
            // Renames application folders whose names contain lower-case letters to upper case.
            // Nothing is done unless the cache folder path contains a fixed marker. Errors are
            // logged, and a failure partway leaves the later steps undone.
            lock (SyncRoot)
            {
                if (!SystemInfo.CacheFolder.Contains(BWU.J(245128)))
                    return;

                try
                {
                    var originals = new List<string>();
                    var renamed = new List<string>();

                    new DirectoryInfo(SystemInfo.CacheFolder).GetDirectories().Where(IsApplicationFolder).Where(HasLowerCaseName).
                                             All(i =>
                                                {
                                                    // Each folder's contents are first merged into a
                                                    // prefixed upper-case sibling. For example, the
                                                    // contents of abc go to the prefix followed by ABC.
                                                    var upper = new DirectoryInfo(Path.Combine(i.Parent.FullName, BWU.J(134239) + i.Name.ToUpperInvariant()));
                                                    Q(i, upper);
                                                    renamed.Add(upper.Name);
                                                    originals.Add(i.FullName);

                                                    return true;
                                                });

                    // Originals are deleted before renaming. On a case-insensitive file system,
                    // abc and ABC are the same name, so the final name is free only after the
                    // original is gone.
                    if (originals.Count > 0)
                        originals.ForEach(DeleteDirectory);

                    if (renamed.Count > 0)
                        renamed.ForEach(RenameDirectory);
                }
                catch (Exception e)
                {
                    PET.TJ(e.ToString());
                }
            }
        }

        #endregion

        #region Supported methods

        internal static int amr(string path)
        {
            int value = 0;
            lock (SyncRoot)
            {
            }
            return value;
        }

        /// <summary>
        /// Deletes a single file if it exists, under the shared lock.
        /// </summary>
        internal static void amv(string path)
        {
            Guard.NotNullOrEmpty(BWU.J(228420), path);

            lock (SyncRoot)
                if (File.Exists(path))
                    File.Delete(path);
        }

        /// <summary>
        /// Runs action while holding the shared lock, so several operations of this class can be
        /// grouped without others interleaving.
        /// </summary>
        internal static void Q(Action action)
        {
            Guard.NotNull(BWU.J(245159), action);

            lock (SyncRoot)
                action();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Flattens a folder that holds no files and a single subfolder. The contents of the
        /// deepest such level are moved up into path, and the wrapper subfolder is deleted. With
        /// deep set, up to 5 nested levels are walked, otherwise 1.
        /// </summary>
        internal static void Q(string path, bool deep = false)
        {
            if (string.IsNullOrEmpty(path))
                return;

            if (!Directory.Exists(path))
                return;

            try
            {
                lock (SyncRoot)
                {
                    var root = new DirectoryInfo(path);
                    var current = root;

                    // For example, root/a/b/f.txt with deep set descends to b; without deep it
                    // stops at a.
                    var maxDepth = deep ? 5 : 1;
                    var depth = 0;
                    var moved = 0;

                    // ++depth is evaluated last, so it counts only levels that qualify; the walk
                    // stops once another step would exceed maxDepth.
                    while (current.GetFiles().Count() < 1 && current.GetDirectories().Count() == 1 &&
                           ++depth <= maxDepth)
                    {
                        current = current.GetDirectories().FirstOrDefault();
                    }

                    if (current != root)
                    {
                        // child is the wrapper folder directly under root. Deleting it at the end
                        // removes the whole emptied chain.
                        var child = root.GetDirectories().FirstOrDefault();
                        // An entry in current that has the same name as child would be lost when
                        // child is deleted. It is parked in root under a numbered name and
                        // restored afterwards.
                        var conflict = current.GetFileSystemInfos().FirstOrDefault(i => i.Name.Equals(child.Name, StringComparison.OrdinalIgnoreCase));
                        var parked = string.Empty;
                        if (conflict != null)
                        {
                            var suffix = 0;
                            // For root/a/b/{f.txt, a}, the inner a is parked, f.txt moves to root,
                            // root/a is deleted, and the parked entry becomes root/a.
                            parked = Path.Combine(root.FullName, conflict.Name + string.Format(BWU.J(245178), ++suffix));
                            while (File.Exists(parked))
                            {
                                parked = Path.Combine(root.FullName, conflict.Name + string.Format(BWU.J(245178), ++suffix));
                            }
                            if (conflict is DirectoryInfo)
                                Directory.Move(conflict.FullName, parked);
                            else
                                File.Move(conflict.FullName, parked);
                        }

                        var movedFiles = current.GetFiles().Where(i => !i.Name.Equals(child.Name, StringComparison.OrdinalIgnoreCase)).
                                        All(i =>
                                         {
                                             File.Move(i.FullName, Path.Combine(root.FullName, i.Name));
                                             moved++;
                                             return true;
                                         });

                        var movedDirectories = current.GetDirectories().Where(i => !i.Name.Equals(child.Name, StringComparison.OrdinalIgnoreCase)).
                                    All(i =>
                                    {
                                        Directory.Move(i.FullName, Path.Combine(root.FullName, i.Name));
                                        moved++;
                                        return true;
                                    });
                        child.Delete(true);
                        if (!string.IsNullOrEmpty(parked))
                        {
                            if (conflict is DirectoryInfo)
                                Directory.Move(parked, Path.Combine(root.FullName, conflict.Name));
                            else
                                File.Move(parked, Path.Combine(root.FullName, conflict.Name));
                            moved++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged with the path and then rethrown, so callers see a partially
                // flattened folder.
                PET.O(BWU.J(245193), path, e.Message);
                throw;
            }
        }

        #endregion


        #region Internal methods

        /// <summary>
        /// Returns the contents of the asset file as a String
        /// </summary>
        /// <param name="fileName">The string that represents the filename</param>
        /// <returns>File contents</returns>
        internal static string ams(string fileName)
        {
            // Reads an asset bundled with the application. Any failure is logged and yields an
            // empty string, so a missing asset looks the same as an empty one.
            try
            {
                using (var reader = new StreamReader(Application.AssetManager.Open(fileName)))
                    return reader.ReadToEnd();
            }
            catch (Exception e)
            {
                PET.GJ(BWU.J(245248), e.ToString());
                return string.Empty;
            }
        }
        #endregion

        #region Helper methods

        private static string GetName(FileInfo file)
        {
            return file.Name;
        }

        private static string GetFileName(FileInfo file)
        {
            return file.Name;
        }

        /// <summary>
        /// Sort key for the file list, newest first by UTC creation time.
        /// </summary>
        private static DateTime GetCreationTime(FileSystemInfo info)
        {
            return info.CreationTimeUtc;
        }

        private static bool IsApplicationFolder(DirectoryInfo directory)
        {
            // A folder counts when AZT.Q accepts its name or when it matches one fixed name,
            // case-insensitively.
            return AZT.Q(directory.Name) || directory.Name.Equals(BWU.J(91546), StringComparison.OrdinalIgnoreCase);
        }

        private static bool HasLowerCaseName(DirectoryInfo directory)
        {
            // Names with no letters are unchanged by ToUpperInvariant, so they are never treated
            // as lower case.
            return !directory.Name.Equals(directory.Name.ToUpperInvariant());
        }

        private static void DeleteDirectory(string path)
        {
            Directory.Delete(path, true);
        }

        private static void RenameDirectory(string name)
        {
            // Dropping the first character of the recorded prefixed name gives the final name. An
            // existing empty folder with that name is removed first, since Directory.Move fails
            // when the target exists.
            string target = Path.Combine(SystemInfo.CacheFolder, name.Remove(0, 1));
            if (Directory.Exists(target))
                Directory.Delete(target);

            Directory.Move(Path.Combine(SystemInfo.CacheFolder, name), target);
        }

        #endregion
    }
}
