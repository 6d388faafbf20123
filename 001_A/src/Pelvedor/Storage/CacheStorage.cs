/*
 * Serializes file access to the cache folders behind one static lock, SyncRoot, which nearly every
 * member takes. Because C# locks are reentrant, members such as DeleteFiles, WriteEncrypted and
 * ReadEncrypted can call other locking members while they hold it. GetFilePath resolves names
 * against an app's cache folder or the system one, and sends names listed in SimulatorFiles to the
 * simulator's configured folder instead. WriteFile writes to a temporary file and then swaps it
 * into place, optionally keeping numbered backups through RotateBackups, which RestoreBackup can
 * later shift back. Exceptions from the read, update and write callbacks go through
 * HandleException, which lets them pass only when AppData.IsSimulator is set. Other members
 * delete, move, flatten and upper-case cache folders, prune files by age and read bundled assets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;

namespace Pelvedor.Storage
{
    internal static partial class CacheStorage
    {
        /// <summary>
        /// Number of backup slots that WriteFile hands to RotateBackups when keepBackup is set.
        /// </summary>
        private const int BackupCount = 2;

        /// <summary>
        /// One static lock shared by all instances of the cache, whatever app folder they touch. It
        /// only guards threads in this process.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// File names, compared without regard to case, that GetFilePath sends to the simulator
        /// folder.
        /// </summary>
        private static readonly string[] SimulatorFiles = new string[] { StringTable.Get(244782) };

        /// <summary>
        /// Only matches while AppData.IsSimulator is set, so on a device every file name resolves
        /// into the normal cache folder.
        /// </summary>
        private static bool IsSimulatorFile(string fileName)
        {
            if (AppData.IsSimulator)
            {
                return SimulatorFiles.Contains(fileName, StringComparer.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Returns null when the chosen cache folder is null. A simulator file gets a different
        /// base: the configured simulator root, joined with a loaded setting or a fallback name,
        /// plus the app id unless appInfo is null or ApplicationInfo.Empty. If that root is empty,
        /// an error is logged and the normal folder is kept.
        /// </summary>
        private static string GetFilePath(ApplicationInfo appInfo, string fileName)
        {
            string folder = appInfo != null ? appInfo.CacheFolder : SystemInfo.CacheFolder;
            if (folder == null)
            {
                return null;
            }
            if (IsSimulatorFile(fileName))
            {
                if (string.IsNullOrEmpty(RuntimeBase.Base.SimulatorConfiguration[StringTable.Get(244080)]))
                {
                    Logger.Error(StringTable.Get(244111));
                }
                else
                {
                    folder = Path.Combine(RuntimeBase.Base.SimulatorConfiguration[StringTable.Get(244080)], SystemInfo.LoadSetting(StringTable.Get(224915)) ?? StringTable.Get(155026));
                    if (appInfo != null && appInfo != ApplicationInfo.Empty)
                    {
                        folder = Path.Combine(folder, appInfo.Id.ToString());
                    }
                }
            }
            // If fileName is an absolute path, Path.Combine returns it unchanged and the folder is
            // ignored.
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Moves every numbered backup up one slot, then fills slot 1. With count 2, slot 2 is
        /// deleted, slot 1 is moved to slot 2, and then filePath is copied, or sourcePath moved,
        /// into slot 1.
        /// </summary>
        internal static void RotateBackups(string filePath, int count, string sourcePath = null)
        {
            lock (SyncRoot)
            {
                // When there is nothing to save, it returns before any backup is touched. It
                // checks sourcePath when that is given, and filePath otherwise.
                if (sourcePath == null ? !File.Exists(filePath) : !File.Exists(sourcePath))
                {
                    return;
                }

                string backupPath = string.Format(StringTable.Get(137820), filePath, count);
                if (File.Exists(backupPath))
                {
                    File.Delete(backupPath);
                }
                // Walks down from count-1 so that each move lands in the slot the step before it
                // emptied. After the loop, backupPath names slot 1.
                for (int index = count - 1; index > 0; index--)
                {
                    string nextPath = backupPath;
                    backupPath = string.Format(StringTable.Get(137820), filePath, index);
                    if (File.Exists(backupPath))
                    {
                        File.Move(backupPath, nextPath);
                    }
                }
                // Moving, rather than copying, takes the source away. WriteFile passes filePath as
                // sourcePath, so the live file leaves its place and the later File.Move into
                // filePath finds no file there.
                if (sourcePath != null)
                {
                    File.Move(sourcePath, backupPath);
                }
                else
                {
                    File.Copy(filePath, backupPath);
                }
            }
        }

        internal static void DeleteFiles(ApplicationInfo appInfo, string path)
        {
            DeleteFiles(appInfo, path, null);
        }

        /// <summary>
        /// A cache folder loses all its files (subfolders included) except those named in except; a
        /// cache file is deleted as DeleteFile does.
        /// </summary>
        internal static void DeleteFiles(ApplicationInfo appInfo, string path, string[] except)
        {
            lock (SyncRoot)
            {
                // A path that is not an existing folder, including a null result, is treated as a
                // single file name and passed to DeleteFile.
                string folderPath = GetFilePath(appInfo, path);
                if (folderPath == null || !Directory.Exists(folderPath))
                {
                    DeleteFile(appInfo, path);
                    return;
                }
                // Only files are removed, including those in nested folders. The folders
                // themselves stay in place.
                foreach (var file in Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories))
                {
                    // The exception list matches bare file names, so a listed name is kept in
                    // every subfolder.
                    if (except == null || !except.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase))
                    {
                        DeleteFile(file);
                    }
                }
            }
        }

        /// <summary>
        /// If the file cannot be deleted, it is renamed with a suffix instead. If that rename also
        /// fails, the failure is only logged in the simulator and is otherwise dropped.
        /// </summary>
        internal static void DeleteFile(ApplicationInfo appInfo, string fileName)
        {
            lock (SyncRoot)
            {
                string filePath = GetFilePath(appInfo, fileName);
                if (!File.Exists(filePath))
                {
                    return;
                }
                // Removes the file left by an earlier failed delete, so that the rename fallback
                // has a free target name.
                if (File.Exists(filePath + StringTable.Get(244261)))
                {
                    File.Delete(filePath + StringTable.Get(244261));
                }
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    try
                    {
                        File.Move(filePath, filePath + StringTable.Get(244261));
                    }
                    catch
                    {
                        if (AppData.IsSimulator)
                        {
                            Logger.Error(StringTable.Get(244270), filePath);
                        }
                    }
                }
            }
        }

        internal static bool FileExists(string path)
        {
            lock (SyncRoot)
            {
                return File.Exists(path);
            }
        }

        /// <summary>
        /// The lock only covers opening the file. The returned reader is read after the lock has
        /// been released.
        /// </summary>
        internal static StreamReader OpenText(string path)
        {
            lock (SyncRoot)
            {
                return File.OpenText(path);
            }
        }

        /// <summary>
        /// An existing fileName is used as given. Otherwise it is resolved through GetFilePath.
        /// When the file is missing, read is never called and no error is raised.
        /// </summary>
        internal static void ReadFile(ApplicationInfo appInfo, string fileName, Action<string> read)
        {
            lock (SyncRoot)
            {
                string filePath = File.Exists(fileName) ? fileName : GetFilePath(appInfo, fileName);
                if (File.Exists(filePath))
                {
                    try
                    {
                        read(filePath);
                    }
                    catch (Exception exception)
                    {
                        // HandleException is true only in the simulator, so on a device the
                        // exception is rethrown with its original stack.
                        if (!HandleException(filePath, exception))
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the first backup back in place of filePath and moves each higher slot down by one.
        /// With backups 1 and 2, slot 1 replaces the file, slot 2 moves to slot 1, the check for
        /// slot 3 fails, and index 3 is logged.
        /// </summary>
        internal static void RestoreBackup(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }
            // Built from a one-argument format. The higher slots use a separate two-argument
            // format.
            string backupPath = string.Format(StringTable.Get(244317), filePath);
            try
            {
                lock (SyncRoot)
                {
                    if (File.Exists(backupPath))
                    {
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                        File.Move(backupPath, filePath);
                    }
                    else
                    {
                        Logger.Info(StringTable.Get(244328), filePath);
                        return;
                    }

                    // Starts at 2 because slot 1 has just been emptied. Each pass moves slot index
                    // into the slot before it.
                    int index = 2;
                    string nextPath = string.Format(StringTable.Get(244365), filePath, index);
                    while (File.Exists(nextPath))
                    {
                        File.Move(nextPath, backupPath);
                        backupPath = nextPath;
                        index++;
                        nextPath = string.Format(StringTable.Get(244365), filePath, index);
                    }
                    Logger.Info(StringTable.Get(244384), filePath, index);
                }
            }
            catch (Exception exception)
            {
                // A failure partway through is only logged. Slots that were already moved stay
                // where they ended up.
                Logger.Info(exception.ToString());
            }
        }

        /// <summary>
        /// Returns true, which tells callers to swallow the exception, when the exception is null
        /// or the app runs in the simulator.
        /// </summary>
        internal static bool HandleException(string path, Exception exception)
        {
            if (exception == null)
            {
                return true;
            }
            if (!AppData.IsSimulator)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes the file in place, with no temporary file or backup. create runs only when the
        /// file is missing and create was supplied. update always runs afterwards, even if create
        /// failed in the simulator.
        /// </summary>
        internal static void UpdateFile(ApplicationInfo appInfo, string fileName, Action<string> update, Action<string> create = null)
        {
            using (new PerformanceTimer(StringTable.Get(244453) + fileName, false))
            {
                lock (SyncRoot)
                {
                    string filePath = GetFilePath(appInfo, fileName);
                    if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    }
                    if (!File.Exists(filePath) && create != null)
                    {
                        try
                        {
                            create(filePath);
                        }
                        catch (Exception exception)
                        {
                            if (!HandleException(filePath, exception))
                            {
                                throw;
                            }
                        }
                    }
                    try
                    {
                        update(filePath);
                    }
                    catch (Exception exception)
                    {
                        if (!HandleException(filePath, exception))
                        {
                            throw;
                        }
                    }
                }
            }
        }

        internal static void WriteEncrypted(ApplicationInfo appInfo, string fileName, CoffeeEncryption cipher, MemoryStream content)
        {
            // With no cipher, nothing is written and no error is raised.
            if (cipher == null)
            {
                return;
            }
            lock (SyncRoot)
            {
                using (var encrypted = new MemoryStream())
                {
                    cipher.EncryptStream(content, encrypted);
                    encrypted.Position = 0L;
                    // The encrypted bytes are written through WriteFile without a backup, so they
                    // also replace the file by way of a temporary file.
                    WriteFile(appInfo, fileName, encrypted.ToArray(), false);
                }
            }
        }

        /// <summary>
        /// Writes to a temporary file next to the target and only then replaces the target, so a
        /// failing write leaves the old content in place.
        /// </summary>
        internal static void WriteFile(ApplicationInfo appInfo, string fileName, Action<string> write, bool keepBackup = false)
        {
            using (new PerformanceTimer(StringTable.Get(244468) + fileName, false))
            {
                lock (SyncRoot)
                {
                    // Creates the app folder only when appInfo is given. The temporary file's own
                    // folder is also created below.
                    if (appInfo != null)
                    {
                        if (!Directory.Exists(appInfo.CacheFolder))
                        {
                            Directory.CreateDirectory(appInfo.CacheFolder);
                        }
                    }

                    string filePath = GetFilePath(appInfo, fileName);
                    string tempPath;
                    // Tries random suffixes from 0 to 99 until the temporary name is not already
                    // in use.
                    do
                    {
                        int suffix = new Random((int)DateTime.UtcNow.Ticks).Next(100);
                        tempPath = filePath + string.Format(StringTable.Get(244487), suffix);
                    }
                    while (File.Exists(tempPath));

                    try
                    {
                        try
                        {
                            string directory = Path.GetDirectoryName(tempPath);
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }
                            try
                            {
                                write(tempPath);
                            }
                            catch (Exception exception)
                            {
                                if (!HandleException(tempPath, exception))
                                {
                                    throw;
                                }
                                // A write error swallowed in the simulator ends the method here.
                                // The finally block still removes the partial temporary file.
                                return;
                            }
                            // Both branches clear filePath: RotateBackups moves it into slot 1, or
                            // it is deleted. This matters because File.Move will not overwrite an
                            // existing file.
                            if (keepBackup)
                            {
                                RotateBackups(filePath, BackupCount, filePath);
                            }
                            else if (File.Exists(filePath))
                            {
                                File.Delete(filePath);
                            }
                            File.Move(tempPath, filePath);
                        }
                        catch (Exception exception)
                        {
                            // A write exception rethrown on a device also ends up here, as do
                            // directory, rotation and move errors. They are logged instead of
                            // being passed to the caller.
                            Logger.Error(StringTable.Get(244510), fileName, exception);
                        }
                    }
                    finally
                    {
                        try
                        {
                            // After a successful move the temporary file is gone, so this only
                            // removes leftovers. Errors here are ignored.
                            if (File.Exists(tempPath))
                            {
                                File.Delete(tempPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        internal static void WriteFile(ApplicationInfo appInfo, string fileName, byte[] bytes, bool keepBackup = false)
        {
            WriteFile(appInfo, fileName, path => File.WriteAllBytes(path, bytes), keepBackup);
        }

        /// <summary>
        /// Merges source into target, file by file and then folder by folder. It does not delete
        /// the source folders; NormalizeCacheFolders removes them afterwards.
        /// </summary>
        internal static void MoveDirectory(DirectoryInfo source, DirectoryInfo target, bool overwrite = true)
        {
            lock (SyncRoot)
            {
                if (source.FullName.Equals(target.FullName))
                {
                    return;
                }
                if (!Directory.Exists(target.FullName))
                {
                    try
                    {
                        Directory.CreateDirectory(target.FullName);
                    }
                    catch
                    {
                    }
                }
                // When a target file already exists and overwrite is false, the source file stays
                // where it is.
                foreach (FileInfo file in source.GetFiles())
                {
                    string targetPath = Path.Combine(target.ToString(), file.Name);
                    if (!File.Exists(targetPath))
                    {
                        file.MoveTo(targetPath);
                    }
                    else if (targetPath.Equals(file.FullName))
                    {
                        if (overwrite)
                        {
                            File.Delete(targetPath);
                            file.MoveTo(targetPath);
                        }
                    }
                    else if (overwrite)
                    {
                        // The source file first moves into target under a prefixed name. Only then
                        // is the old target deleted and the prefixed file renamed to the target
                        // name.
                        string tempPath = Path.Combine(target.ToString(), StringTable.Get(133794) + file.Name);
                        if (File.Exists(tempPath))
                        {
                            File.Delete(tempPath);
                        }
                        file.MoveTo(tempPath);
                        File.Delete(targetPath);
                        File.Move(tempPath, targetPath);
                    }
                }
                // All is used as a loop; the lambda always returns true. Subfolders whose names
                // start with the given prefix are skipped. Every other subfolder is merged with
                // overwrite set to true, whatever the caller passed.
                source.GetDirectories().All(directory =>
                {
                    if (directory.Name.StartsWith(StringTable.Get(87252)))
                    {
                        return true;
                    }
                    DirectoryInfo subdirectory = target.CreateSubdirectory(directory.Name);
                    MoveDirectory(directory, subdirectory, true);
                    return true;
                });
            }
        }

        /// <summary>
        /// Decrypts the cache file into content and leaves content at position 0. If the file is
        /// missing, content is left untouched.
        /// </summary>
        internal static void ReadEncrypted(ApplicationInfo appInfo, string fileName, CoffeeEncryption cipher, MemoryStream content)
        {
            lock (SyncRoot)
            {
                ReadFile(appInfo, fileName, path =>
                {
                    using (FileStream input = File.OpenRead(path))
                    {
                        try
                        {
                            try
                            {
                                cipher.DecryptStream(input, content);
                            }
                            catch (SecurityException)
                            {
                                // A SecurityException from decryption makes both streams rewind
                                // and copies the file's raw bytes instead, so content that is not
                                // encrypted can still be read.
                                input.Position = 0L;
                                content.Position = 0L;
                                input.CopyTo(content);
                            }
                        }
                        finally
                        {
                            content.Position = 0L;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns the paths of non-empty matching entries that are newer than maxAgeHours, newest
        /// first. Older entries are deleted unless keepFiles is set. With 8 hours at 12:00 UTC, the
        /// cutoff is 04:00: an entry created at 03:59 is deleted, and a non-empty one from 05:00 is
        /// returned.
        /// </summary>
        internal static List<string> CleanupFiles(ApplicationInfo appInfo, string searchPattern, int maxAgeHours = 8, bool keepFiles = false, int maxFiles = 3)
        {
            string folder = appInfo != null ? appInfo.CacheFolder : SystemInfo.CacheFolder;
            var files = new List<string>();
            // An empty pattern returns an empty list before the folder is read.
            if (string.IsNullOrEmpty(searchPattern))
            {
                return files;
            }
            DateTime oldest = DateTime.UtcNow.AddHours(-maxAgeHours);
            lock (SyncRoot)
            {
                var directory = new DirectoryInfo(folder);
                directory.GetFileSystemInfos(searchPattern)
                    .OrderByDescending(info => info.CreationTimeUtc)
                    .All(info =>
                    {
                        // The comparison is less-than-or-equal, so an entry created exactly at the
                        // cutoff counts as old.
                        if (info.CreationTimeUtc <= oldest)
                        {
                            if (!keepFiles)
                            {
                                try
                                {
                                    // Only IOException is ignored here. Other exceptions from
                                    // Delete propagate.
                                    info.Delete();
                                }
                                catch (IOException)
                                {
                                }
                            }
                            return true;
                        }
                        string path = info.FullName;
                        try
                        {
                            // A matched directory has no file length. Reading it throws
                            // FileNotFoundException, an IOException, so the directory is logged
                            // and left out of the list.
                            var file = new FileInfo(path);
                            if (file.Length < 1L)
                            {
                                if (!keepFiles)
                                {
                                    // This delete is not guarded on its own. An IOException from
                                    // it is caught below, the path is logged and it is not added
                                    // to the list.
                                    info.Delete();
                                }
                                return true;
                            }
                            files.Add(path);
                        }
                        catch (IOException)
                        {
                            Logger.Info(StringTable.Get(592672), path);
                        }
                        return true;
                    });
            }
            return files;
        }

        /// <summary>
        /// Runs only when the system cache path contains a set substring. Subfolders whose names
        /// are valid drawing numbers, or equal a set name, are renamed to their upper-case form if
        /// they are not upper case already.
        /// </summary>
        internal static void NormalizeCacheFolders()
        {
            lock (SyncRoot)
            {
                if (!SystemInfo.CacheFolder.Contains(StringTable.Get(244561)))
                {
                    return;
                }
                try
                {
                    var removedFolders = new List<string>();
                    var movedFolders = new List<string>();
                    var cacheFolder = new DirectoryInfo(SystemInfo.CacheFolder);
                    cacheFolder.GetDirectories()
                        .Where(directory => Validation.IsValidDrawingNo(directory.Name) || directory.Name.Equals(StringTable.Get(91267), StringComparison.OrdinalIgnoreCase))
                        .Where(directory => !directory.Name.Equals(directory.Name.ToUpperInvariant()))
                        .All(directory =>
                        {
                            // Each folder is first merged into a prefixed upper-case folder, so
                            // the target stays distinct from the source even where paths compare
                            // without regard to case.
                            var target = new DirectoryInfo(Path.Combine(directory.Parent.FullName, StringTable.Get(133794) + directory.Name.ToUpperInvariant()));
                            MoveDirectory(directory, target, true);
                            movedFolders.Add(target.Name);
                            removedFolders.Add(directory.FullName);
                            return true;
                        });
                    if (removedFolders.Count > 0)
                    {
                        // MoveDirectory leaves the source folders in place, so the originals are
                        // removed here, recursively.
                        removedFolders.ForEach(path => Directory.Delete(path, true));
                    }
                    if (movedFolders.Count > 0)
                    {
                        movedFolders.ForEach(name =>
                        {
                            // Remove(0, 1) takes off one leading character. This gives the
                            // upper-case name only if the prefix is a single character.
                            string targetPath = Path.Combine(SystemInfo.CacheFolder, name.Remove(0, 1));
                            if (Directory.Exists(targetPath))
                            {
                                // This is a non-recursive delete, so an existing folder that still
                                // has content throws. The outer catch logs it, and the remaining
                                // renames stop.
                                Directory.Delete(targetPath);
                            }
                            Directory.Move(Path.Combine(SystemInfo.CacheFolder, name), targetPath);
                        });
                    }
                }
                catch (Exception exception)
                {
                    Logger.Info(exception.ToString());
                }
            }
        }

        internal static int GetPendingCount(string path)
        {
            int count = 0;
            lock (SyncRoot)
            {
            }
            return count;
        }

        /// <summary>
        /// Takes a full path. Unlike the appInfo overload, exceptions from File.Delete reach the
        /// caller.
        /// </summary>
        internal static void DeleteFile(string path)
        {
            Guard.NotNullOrEmpty(StringTable.Get(227738), path);
            lock (SyncRoot)
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Lets a caller run several steps under SyncRoot as one unit. Because the lock is
        /// reentrant, the action may call other members of this class.
        /// </summary>
        internal static void Synchronize(Action action)
        {
            Guard.NotNull(StringTable.Get(244592), action);
            lock (SyncRoot)
            {
                action();
            }
        }

        /// <summary>
        /// Finds a chain of folders that hold no files and exactly one subfolder, going at most 1
        /// level down, or up to 5 when deep is set. The contents of the last folder in that chain
        /// move up into path and the top chain folder is then deleted.
        /// </summary>
        internal static void FlattenFolder(string path, bool deep = false)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (!Directory.Exists(path))
            {
                return;
            }
            try
            {
                lock (SyncRoot)
                {
                    var root = new DirectoryInfo(path);
                    DirectoryInfo current = root;
                    int maxDepth = deep ? 5 : 1;
                    int depth = 0;
                    // ++depth is evaluated only when a folder has no files and exactly one
                    // subfolder. With root→A→B and files in B, a shallow call stops at A, so B
                    // moves into root. A deep call reaches B, so B's contents move into root.
                    for (; current.GetFiles().Count() < 1 && current.GetDirectories().Count() == 1 && ++depth <= maxDepth; current = current.GetDirectories().FirstOrDefault())
                    {
                    }

                    if (current != root)
                    {
                        // topFolder is root's only subfolder, the first link of the chain. It is
                        // deleted at the end together with the emptied chain.
                        DirectoryInfo topFolder = root.GetDirectories().FirstOrDefault();
                        FileSystemInfo conflicting = current.GetFileSystemInfos().FirstOrDefault(info => info.Name.Equals(topFolder.Name, StringComparison.OrdinalIgnoreCase));
                        string tempPath = string.Empty;
                        // An item in current with the same name as topFolder would collide with it
                        // while topFolder still exists. It is parked under a numbered name in root
                        // and renamed back after topFolder is deleted.
                        if (conflicting != null)
                        {
                            int index = 0;
                            tempPath = Path.Combine(root.FullName, conflicting.Name + string.Format(StringTable.Get(244611), ++index));
                            while (File.Exists(tempPath))
                            {
                                tempPath = Path.Combine(root.FullName, conflicting.Name + string.Format(StringTable.Get(244611), ++index));
                            }
                            if (conflicting is DirectoryInfo)
                                Directory.Move(conflicting.FullName, tempPath);
                            else
                                File.Move(conflicting.FullName, tempPath);
                        }

                        // The name filter leaves out the parked item, which has already been
                        // moved.
                        current.GetFiles()
                            .Where(file => !file.Name.Equals(topFolder.Name, StringComparison.OrdinalIgnoreCase))
                            .All(file =>
                            {
                                File.Move(file.FullName, Path.Combine(root.FullName, file.Name));
                                return true;
                            });
                        current.GetDirectories()
                            .Where(directory => !directory.Name.Equals(topFolder.Name, StringComparison.OrdinalIgnoreCase))
                            .All(directory =>
                            {
                                Directory.Move(directory.FullName, Path.Combine(root.FullName, directory.Name));
                                return true;
                            });

                        topFolder.Delete(true);
                        if (!string.IsNullOrEmpty(tempPath))
                        {
                            if (conflicting is DirectoryInfo)
                                Directory.Move(tempPath, Path.Combine(root.FullName, conflicting.Name));
                            else
                                File.Move(tempPath, Path.Combine(root.FullName, conflicting.Name));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged with the path and then rethrown to the caller.
                Logger.Error(StringTable.Get(244626), path, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads a named asset through Application.AssetManager. Any failure is logged as a warning
        /// and returns an empty string, so a missing asset looks the same as an empty one.
        /// </summary>
        internal static string ReadAsset(string name)
        {
            try
            {
                using (var reader = new StreamReader(Application.AssetManager.Open(name)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception exception)
            {
                Logger.Warning(StringTable.Get(244681), exception.ToString());
                return string.Empty;
            }
        }
    }
}
