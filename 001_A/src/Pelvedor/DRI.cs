/*
 * Keeps cache files on disk and puts every read, write, backup and cleanup step behind the single
 * `_cacheLocker` lock, so these steps never interleave across threads. `CacheFile` turns a
 * relative path into a location under the application's cache folder or under `USI.CacheFolder`,
 * and most members route through it. Writes go to a temporary file first and then replace the
 * target, optionally rotating numbered backups through `BackupCache`; `RestoreBackup` reverses
 * that rotation. Exceptions thrown by caller callbacks pass through `TryCatchExceptionReporting`,
 * which decides whether they are rethrown. `GetCache`, `Clean` and `SanitizeMonotryDirectory`
 * prune old entries, fix directory casing and flatten wrapper folders.
 */
using A;
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    static partial class DRI
    {
        /// <summary>
        /// Depth handed to `BackupCache` by `AddFile` when `controlCache` is set. With 2, slot 2 is
        /// dropped, slot 1 shifts to slot 2, and the replaced file takes slot 1.
        /// </summary>
        const int BackupLevels = 2;

        /// <summary>
        /// A C# `lock` is re-entrant for the thread that holds it. Nested calls rely on this, such
        /// as the `N` overload of `AddFile` calling the byte overload, and `GetFile(N)` calling
        /// `GetFile`, both while already holding the lock.
        /// </summary>
        static readonly object _cacheLocker = new object();

        /// <summary>
        /// Relative paths that may be redirected to the simulator folder. They are matched ignoring
        /// case.
        /// </summary>
        static readonly string[] _doNotRemove = { WEB.U(244918) };

        /// <summary>
        /// True only when `AJI.WU` is set and the path equals an entry of `_doNotRemove` ignoring
        /// case.
        /// </summary>
        static bool IsConsumerSimulator(string relativePath)
        {
            return AJI.WU && _doNotRemove.Contains(relativePath, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses `USI.CacheFolder` when no application is given. If the chosen folder is null, the
        /// method returns null instead of a path.
        /// </summary>
        static string CacheFile(ApplicationInfo applicationInfo, string relativePath)
        {
            var folder = applicationInfo == null ? USI.CacheFolder : applicationInfo.CacheFolder;
            if (folder == null) return null;

            if (IsConsumerSimulator(relativePath))
            {
                // If the configuration entry is empty, `ZWI.C` is called and the normal cache
                // folder is kept.
                if (string.IsNullOrEmpty(VV.SB.SimulatorConfiguration[WEB.U(244216)]))
                {
                    ZWI.C(WEB.U(244247));
                }
                else
                {
                    // Falls back to a fixed segment when `USI.KU` returns null. A non-empty
                    // application then gets its own `Id` subfolder, so applications do not share
                    // the file.
                    folder = Path.Combine(VV.SB.SimulatorConfiguration[WEB.U(244216)], USI.KU(WEB.U(225049)) ?? WEB.U(155171));
                    if (applicationInfo != null && applicationInfo != ApplicationInfo.Empty) folder = Path.Combine(folder, applicationInfo.Id.ToString());
                }
            }

            return Path.Combine(folder, relativePath);
        }

        /// <summary>
        /// Rotates numbered copies. Trace with level 2: slot 2 is deleted, slot 1 is moved to slot
        /// 2, and the source is placed in slot 1. When `lastFile` is given it is moved, so it no
        /// longer exists under its old name. Otherwise `_cacheFile` is copied and stays in place.
        /// </summary>
        internal static void BackupCache(string _cacheFile, int _level, string lastFile = null)
        {
            lock (_cacheLocker)
            {
                // If the source is missing, nothing is rotated and the existing backups stay
                // untouched.
                if (lastFile != null)
                {
                    if (!File.Exists(lastFile)) return;
                }
                else
                {
                    if (!File.Exists(_cacheFile)) return;
                }

                var _wantedCacheFile = string.Format(WEB.U(137986), _cacheFile, _level);
                // Frees the highest slot first, because `MoveTo` and `Move` throw when the
                // destination already exists.
                if (File.Exists(_wantedCacheFile)) File.Delete(_wantedCacheFile);

                // Walks downward so each move targets a slot that was just freed. After the loop
                // `_wantedCacheFile` holds the slot-1 name; for level 1 the loop is skipped and
                // the name built above is used.
                for (int i = _level - 1; i > 0; i--)
                {
                    var _wantedFileName = _wantedCacheFile;
                    _wantedCacheFile = string.Format(WEB.U(137986), _cacheFile, i);
                    if (File.Exists(_wantedCacheFile)) new FileInfo(_wantedCacheFile).MoveTo(_wantedFileName);
                }

                if (lastFile != null)
                {
                    File.Move(lastFile, _wantedCacheFile);
                }
                else
                {
                    File.Copy(_cacheFile, _wantedCacheFile);
                }
            }
        }

        /// <summary>
        /// The `(string[])null` cast selects the overload that takes a string array.
        /// </summary>
        internal static void ClearCache(ApplicationInfo applicationInfo, string relativePath)
        {
            ClearCache(applicationInfo, relativePath, (string[])null);
        }

        /// <summary>
        /// Removes the cache file. If the delete fails, the file is renamed with a suffix, which
        /// still frees the real name. Any earlier renamed copy is deleted first so that this move
        /// can succeed.
        /// </summary>
        internal static void EraseCache(ApplicationInfo applicationInfo, string relativePath)
        {
            lock (_cacheLocker)
            {
                var cacheFile = CacheFile(applicationInfo, relativePath);
                if (!File.Exists(cacheFile)) return;

                if (File.Exists(cacheFile + WEB.U(244397))) File.Delete(cacheFile + WEB.U(244397));
                try
                {
                    File.Delete(cacheFile);
                }
                catch
                {
                    try
                    {
                        File.Move(cacheFile, cacheFile + WEB.U(244397));
                    }
                    catch
                    {
                        // Reached only when both the delete and the rename failed. `ZWI.C` is
                        // called only when `AJI.WU` is set; otherwise the failure is silent.
                        if (AJI.WU) ZWI.C(WEB.U(244406), cacheFile);
                    }
                }
            }
        }

        internal static bool Exists(string path)
        {
            lock (_cacheLocker)
            {
                return File.Exists(path);
            }
        }

        /// <summary>
        /// The lock is released when the reader is returned, so the actual reading happens outside
        /// the lock.
        /// </summary>
        internal static StreamReader OpenText(string path)
        {
            lock (_cacheLocker)
            {
                return File.OpenText(path);
            }
        }

        /// <summary>
        /// Tries `relativePath` exactly as given first, and resolves it through `CacheFile` only
        /// when that does not exist. If neither location exists, `action` is never called and
        /// nothing is reported.
        /// </summary>
        internal static void GetFile(ApplicationInfo applicationInfo, string relativePath, Action<string> action)
        {
            lock (_cacheLocker)
            {
                var fileLocation = relativePath;
                if (!File.Exists(relativePath)) fileLocation = CacheFile(applicationInfo, relativePath);

                if (File.Exists(fileLocation))
                {
                    try
                    {
                        action(fileLocation);
                    }
                    catch (Exception e)
                    {
                        // The exception is rethrown only when `TryCatchExceptionReporting` returns
                        // false.
                        if (!TryCatchExceptionReporting(fileLocation, e)) throw;
                    }
                }
            }
        }

        /// <summary>
        /// Promotes the first backup to the main file, then shifts each higher-numbered backup down
        /// one slot. Example: if the first backup and backups 2 and 3 exist, the first replaces
        /// `path`, 2 takes the first backup's name, 3 becomes 2, and the loop stops at 4, which is
        /// the number reported.
        /// </summary>
        internal static void RestoreBackup(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return;

            var backupFilePath = string.Format(WEB.U(244453), path);
            try
            {
                lock (_cacheLocker)
                {
                    if (File.Exists(backupFilePath))
                    {
                        if (File.Exists(path)) File.Delete(path);
                        File.Move(backupFilePath, path);
                    }
                    else
                    {
                        // With no first backup, the method returns without touching `path`.
                        ZWI.IU(WEB.U(244464), path);
                        return;
                    }

                    var backupInt = 2;
                    var backupFilePathOld = string.Format(WEB.U(244501), path, backupInt);

                    while (File.Exists(backupFilePathOld))
                    {
                        File.Move(backupFilePathOld, backupFilePath);
                        backupFilePath = backupFilePathOld;
                        backupInt++;
                        backupFilePathOld = string.Format(WEB.U(244501), path, backupInt);
                    }
                    ZWI.IU(WEB.U(244520), path, backupInt);
                }
            }
            catch (Exception e)
            {
                // Every failure ends here and is not rethrown, so callers get no error signal.
                ZWI.IU(e.ToString());
            }
        }

        /// <summary>
        /// The result depends only on two things. A null exception gives true. Otherwise the result
        /// is true when `AJI.WU` is set and false when it is not, and false makes every caller
        /// rethrow. The `path` argument does not affect the result.
        /// </summary>
        internal static bool TryCatchExceptionReporting(string path, Exception exception)
        {
            if (exception == null) return true;

            if (!AJI.WU) return false;

            if (AJI.MitaDex == null || AJI.MitaDex.BI == null) { ApplicationInfo applicationInfo = ApplicationInfo.Empty; }

            return true;
        }

        /// <summary>
        /// Always works on the `CacheFile` location, unlike `GetFile`. The parent directory is
        /// created if needed. `fileCreationAction` runs only when the file does not exist, and
        /// `action` then runs even if that creation step failed and the failure was swallowed.
        /// </summary>
        internal static void EditFile(ApplicationInfo applicationInfo, string relativePath, Action<string> action, Action<string> fileCreationAction = null)
        {
            using (new MWI(WEB.U(244589) + relativePath, false))
            {
                lock (_cacheLocker)
                {
                    string fileLocation = CacheFile(applicationInfo, relativePath);
                    if (!Directory.Exists(Path.GetDirectoryName(fileLocation)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fileLocation));
                    }

                    if (!File.Exists(fileLocation) && fileCreationAction != null)
                    {
                        try
                        {
                            fileCreationAction(fileLocation);
                        }
                        catch (Exception e)
                        {
                            if (!TryCatchExceptionReporting(fileLocation, e)) throw;
                        }
                    }


                    try
                    {
                        action(fileLocation);
                    }
                    catch (Exception e)
                    {
                        if (!TryCatchExceptionReporting(fileLocation, e)) throw;
                    }
                }
            }
        }

        /// <summary>
        /// `action.Q` fills an in-memory buffer from `data`. The resulting bytes are then written
        /// through the temporary-file path of the byte overload, without backups. A null `action`
        /// writes nothing.
        /// </summary>
        internal static void AddFile(ApplicationInfo applicationInfo, string relativePath, N action, MemoryStream data)
        {
            if (action == null) return;

            lock (_cacheLocker)
            {
                using (var encoded = new MemoryStream())
                {
                    action.Q(data, encoded);
                    encoded.Position = 0;
                    AddFile(applicationInfo, relativePath, encoded.ToArray(), false);
                }
            }
        }

        /// <summary>
        /// Writes into a temporary file, then replaces the target, so a failing `action` leaves the
        /// existing file unchanged. The application cache folder is created first because
        /// `CacheFile` resolves inside it.
        /// </summary>
        internal static void AddFile(ApplicationInfo applicationInfo, string relativePath, Action<string> action, bool controlCache = false)
        {
            using (new MWI(WEB.U(244604) + relativePath, false))
            {
                lock (_cacheLocker)
                {
                    if (applicationInfo != null)
                    {
                        if (!Directory.Exists(applicationInfo.CacheFolder))
                        {
                            Directory.CreateDirectory(applicationInfo.CacheFolder);
                        }
                    }

                    string fileLocation = CacheFile(applicationInfo, relativePath);
                    string temporaryFile;
                    do
                    {
                        // A new generator seeded from the clock gives a suffix from 0 to 99, so
                        // only 100 distinct temporary names exist per target. The loop retries
                        // until the formatted name is unused.
                        var suffix = new Random((int)DateTime.UtcNow.Ticks).Next(100);
                        temporaryFile = fileLocation + string.Format(WEB.U(244623), suffix);
                    } while (File.Exists(temporaryFile));

                    try
                    {
                        try
                        {
                            var directory = Path.GetDirectoryName(temporaryFile);
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }

                            try
                            {
                                action(temporaryFile);
                            }
                            catch (Exception e)
                            {
                                if (!TryCatchExceptionReporting(temporaryFile, e)) throw;
                                // The `finally` block below still deletes the partial temporary
                                // file.
                                return;
                            }

                            if (controlCache)
                            {
                                // Passing the target as `lastFile` moves the current file into
                                // backup slot 1, which frees the name for the move below.
                                BackupCache(fileLocation, BackupLevels, fileLocation);
                            }
                            else if (File.Exists(fileLocation))
                            {
                                File.Delete(fileLocation);
                            }
                            File.Move(temporaryFile, fileLocation);
                        }
                        catch (Exception e)
                        {
                            // Errors from creating the directory, rotating backups or moving the
                            // file stop here and are not rethrown.
                            ZWI.C(WEB.U(244646), relativePath, e);
                        }
                    }
                    finally
                    {
                        try
                        {
                            // Removes the temporary file if it is still present, for example after
                            // a failed move. Errors during this cleanup are ignored.
                            if (File.Exists(temporaryFile)) File.Delete(temporaryFile);
                        }
                        catch { }
                    }
                }
            }
        }

        internal static void AddFile(ApplicationInfo applicationInfo, string relativePath, byte[] data, bool controlCache = false)
        {
            // Wraps `File.WriteAllBytes` so raw data also goes through the temporary-file and
            // backup logic.
            AddFile(applicationInfo, relativePath, fileName => { File.WriteAllBytes(fileName, data); }, controlCache);
        }

        /// <summary>
        /// Merges one directory into another by moving, not copying, its files. The method recurses
        /// into subdirectories. It returns immediately when source and target have the same full
        /// name. Failure to create the target directory is ignored, and any later move then reports
        /// the problem.
        /// </summary>
        internal static void AddFile(DirectoryInfo sourceDirectory, DirectoryInfo targetDirectory, bool replace = true)
        {
            lock (_cacheLocker)
            {
                if (sourceDirectory.FullName.Equals(targetDirectory.FullName)) return;

                if (!Directory.Exists(targetDirectory.FullName))
                {
                    try
                    {
                        Directory.CreateDirectory(targetDirectory.FullName);
                    }
                    catch { }
                }

                foreach (var _file in sourceDirectory.GetFiles())
                {
                    var _fileInTarget = Path.Combine(targetDirectory.ToString(), _file.Name);

                    if (!File.Exists(_fileInTarget))
                    {
                        _file.MoveTo(_fileInTarget);
                    }
                    else if (_fileInTarget.Equals(_file.FullName))
                    {
                        if (replace)
                        {
                            File.Delete(_fileInTarget);
                            _file.MoveTo(_fileInTarget);
                        }
                    }
                    else
                    {
                        if (replace)
                        {
                            // With `replace` set, the file is first moved next to the target under
                            // a prefixed name. The old target is then deleted and the prefixed
                            // file is renamed into place. With `replace` clear, the source file
                            // stays where it is.
                            var _fileInTargetSwap = Path.Combine(targetDirectory.ToString(), WEB.U(133960) + _file.Name);
                            if (File.Exists(_fileInTargetSwap)) File.Delete(_fileInTargetSwap);
                            _file.MoveTo(_fileInTargetSwap);

                            File.Delete(_fileInTarget);
                            File.Move(_fileInTargetSwap, _fileInTarget);
                        }
                    }
                }

                DirectoryInfo[] _subDirectoryOfSource = sourceDirectory.GetDirectories();
                // The predicate always returns true, so `All` visits every subdirectory and the
                // discarded result only drives the loop. Subdirectories whose names start with the
                // prefix are skipped and not merged.
                var _ = _subDirectoryOfSource.All(subDirectoryOfSource =>
                {
                    if (subDirectoryOfSource.Name.StartsWith(WEB.U(87252))) return true;

                    var _wantedSubDirectory = targetDirectory.CreateSubdirectory(subDirectoryOfSource.Name);
                    AddFile(subDirectoryOfSource, _wantedSubDirectory);
                    return true;
                });
            }
        }

        /// <summary>
        /// `action.R` decodes the file into `data`. On a `SecurityException`, both streams are
        /// rewound and the raw bytes are copied instead. `data` is rewound in every case so the
        /// caller can read it from the start. If the file is not found, `data` is left untouched.
        /// </summary>
        internal static void GetFile(ApplicationInfo applicationInfo, string relativePath, N action, MemoryStream data)
        {
            lock (_cacheLocker)
            {
                GetFile(applicationInfo, relativePath, (fileName) =>
                {
                    using (var fsOut = File.OpenRead(fileName))
                    {
                        try
                        {
                            action.R(fsOut, data);
                        }
                        catch (System.Security.SecurityException)
                        {
                            fsOut.Position = 0;
                            data.Position = 0;
                            fsOut.CopyTo(data);
                        }
                        finally
                        {
                            data.Position = 0;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns paths of entries in the cache folder that match `_filter`, newest first. Expired
        /// or empty entries are left out, and they are deleted unless `_cacheProtected` is set. An
        /// empty filter returns an empty list without touching the disk.
        /// </summary>
        internal static List<string> GetCache(ApplicationInfo applicationInfo, string _filter, int _ageInHours = 8, bool _cacheProtected = false, int _historyDeep = 3)
        {
            var cacheFolder = applicationInfo != null ? applicationInfo.CacheFolder : USI.CacheFolder;

            var result = new List<string>();
            if (string.IsNullOrEmpty(_filter)) { return result; }

            // Example: with the default of 8 hours and the current time at 12:00 UTC, the deadline
            // is 04:00, so an entry created at 03:59 is treated as expired.
            var deadline = DateTime.UtcNow.AddHours(-1*_ageInHours);
            lock (_cacheLocker)
            {
                var _rootDirectoryInfo = new DirectoryInfo(cacheFolder);
                // Because `GetFileSystemInfos` yields `FileSystemInfo`, the `GetCreate` overload
                // returning `CreationTimeUtc` is the one used here, so the order follows creation
                // time.
                var _ = _rootDirectoryInfo.GetFileSystemInfos(_filter)
                    .OrderByDescending(GetCreate)
                    .All(fileSystem =>
                    {
                        var _fileCreationTime = fileSystem.CreationTimeUtc;
                        if (_fileCreationTime <= deadline)
                        {
                            if (!_cacheProtected)
                            {
                                try
                                {
                                    fileSystem.Delete();
                                }
                                catch (IOException) { /* ignored */ }
                            }
                            return true;
                        }

                        var _CacheFile = fileSystem.FullName;
                        try
                        {
                            var _FInfo = new FileInfo(_CacheFile);
                            // A zero-length file counts as broken. It is skipped, and it is
                            // removed unless the cache is protected.
                            if (_FInfo.Length < 1)
                            {
                                if (!_cacheProtected) fileSystem.Delete();
                                return true;
                            }

                            result.Add(_CacheFile);
                        }
                        catch (IOException)
                        {
                            // An entry whose length cannot be read is reported through `ZWI.IU`
                            // and left out of the result.
                            ZWI.IU(WEB.U(592944), _CacheFile);
                        }

                        return true;
                    });
            }

            return result;
        }

        /// <summary>
        /// Runs only when `USI.CacheFolder` contains a fixed marker. It renames selected top-level
        /// directories to upper-case names in two steps.
        /// </summary>
        internal static void Clean()
        {
            lock (_cacheLocker)
            {
                if (!USI.CacheFolder.Contains(WEB.U(244697)))
                {
                    return;
                }

                try
                {

                    var _toRefresh = new List<string>();
                    var _folderToRemove = new List<string>();
                    var _rootDirectoryInfo = new DirectoryInfo(USI.CacheFolder);

                    var _ = _rootDirectoryInfo.GetDirectories()
                        .Where(IsDirectoryToCleanSelectionPredicate)
                        .Where(NotProperCase)
                        .All(subDirectory =>
                        {
                            // Example: "abc" is merged into a sibling made of the prefix plus
                            // "ABC". Then "abc" is deleted, and `Rename` strips the first
                            // character to reach "ABC". Going through a different name avoids
                            // renaming onto a name that differs only by case.
                            var _temporarySubDirectory = new DirectoryInfo(Path.Combine(subDirectory.Parent.FullName, WEB.U(133960) + subDirectory.Name.ToUpperInvariant()));
                            AddFile(subDirectory, _temporarySubDirectory);
                            _toRefresh.Add(_temporarySubDirectory.Name);
                            _folderToRemove.Add(subDirectory.FullName);
                            return true;
                        });

                    // The deletes run before the renames, so the final upper-case name is no
                    // longer held by the original directory.
                    if (_folderToRemove.Count > 0) _folderToRemove.ForEach(DelFile);
                    if (_toRefresh.Count > 0) _toRefresh.ForEach(Rename);
                }
                catch (Exception e)
                {
                    // Any failure stops the remaining steps and is reported through `ZWI.IU`
                    // without being rethrown.
                    ZWI.IU(e.ToString());
                }
            }
        }

        static string GetCreate(FileInfo file)
        {
            return file.Name;
        }

        static string GetName(FileInfo file)
        {
            return file.Name;
        }

        static DateTime GetCreate(FileSystemInfo file)
        {
            return file.CreationTimeUtc;
        }

        /// <summary>
        /// Selects a directory when `ZGI.T` accepts its name. Otherwise it selects the directory
        /// only when the name equals one fixed name, ignoring case.
        /// </summary>
        static bool IsDirectoryToCleanSelectionPredicate(DirectoryInfo directory)
        {
            if (!ZGI.T(directory.Name)) return directory.Name.Equals(WEB.U(91267), StringComparison.OrdinalIgnoreCase);
            return true;
        }

        /// <summary>
        /// True when upper-casing changes the name. Example: "Data" gives true and "DATA" gives
        /// false.
        /// </summary>
        static bool NotProperCase(DirectoryInfo directory)
        {
            return !directory.Name.Equals(directory.Name.ToUpperInvariant());
        }

        static void DelFile(string file)
        {
            Directory.Delete(file, true);
        }

        /// <summary>
        /// Drops the first character of `file` to get the final name, then moves the directory
        /// there.
        /// </summary>
        static void Rename(string file)
        {
            var destFile = Path.Combine(USI.CacheFolder, file.Remove(0, 1));
            if (Directory.Exists(destFile)) Directory.Delete(destFile);
            Directory.Move(Path.Combine(USI.CacheFolder, file), destFile);
        }


        internal static int GetFileCount(string filename)
        {
            var result = 0;

            lock (_cacheLocker)
            {
            }
            return result;
        }

        internal static void RemoveWaitingRoomFile(string file)
        {
            // `BHI.U` is called before the lock is taken.
            BHI.U(WEB.U(227905), file);
            lock (_cacheLocker)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Runs caller code while holding the cache lock, so it cannot interleave with the members
        /// here. Because the lock is re-entrant, `action` may call those members on the same
        /// thread.
        /// </summary>
        internal static void DirectLock(Action action)
        {
            BHI.N(WEB.U(244728), action);
            lock (_cacheLocker)
            {
                action();
            }
        }

        /// <summary>
        /// Flattens a chain of wrapper folders into `folder`. A missing or empty path returns
        /// without doing anything.
        /// </summary>
        internal static void SanitizeMonotryDirectory(string folder, bool deep = false)
        {
            if (string.IsNullOrEmpty(folder)) { return; }
            if (!Directory.Exists(folder)) { return; }

            try
            {
                lock (_cacheLocker)
                {
                    var _originalDirectoryInfo = new DirectoryInfo(folder);
                    var _activeDirectoryInfo = _originalDirectoryInfo;

                    var _maxDepth = deep ? 5 : 1;
                    var _refinementLevel = 0;
                    // Descends while the current folder has no files and exactly one subfolder.
                    for (; _activeDirectoryInfo.GetFiles().Count() < 1 && _activeDirectoryInfo.GetDirectories().Count() == 1 && ++_refinementLevel <= _maxDepth; _activeDirectoryInfo = _activeDirectoryInfo.GetDirectories().FirstOrDefault()) { }

                    if (_activeDirectoryInfo != _originalDirectoryInfo)
                    {
                        // `_oneFolder` is the only child of `folder` and is deleted at the end.
                        // Its moved contents end up directly in `folder`.
                        var _oneFolder = _originalDirectoryInfo.GetDirectories().FirstOrDefault();
                        var _isFile = _activeDirectoryInfo.GetFileSystemInfos().FirstOrDefault(fs => fs.Name.Equals(_oneFolder.Name, StringComparison.OrdinalIgnoreCase));

                        var _swapPath = string.Empty;

                        // If the active folder contains an entry with the same name as
                        // `_oneFolder` (X/A/A), that entry is parked in `folder` under a numbered
                        // suffix. This avoids a clash while A still exists, and the entry is moved
                        // back after A is deleted.
                        if (_isFile != null)
                        {
                            var _pathCounter = 0;
                            _swapPath = Path.Combine(_originalDirectoryInfo.FullName, _isFile.Name + string.Format(WEB.U(244747), ++_pathCounter));
                            while (File.Exists(_swapPath))
                            {
                                _swapPath = Path.Combine(_originalDirectoryInfo.FullName, _isFile.Name + string.Format(WEB.U(244747), ++_pathCounter));
                            }
                            if (_isFile is DirectoryInfo)
                                Directory.Move(_isFile.FullName, _swapPath);
                            else
                                File.Move(_isFile.FullName, _swapPath);
                        }

                        // The first `All` always returns true, so the `&&` also runs the directory
                        // moves. Files are moved first, then directories, each directly into
                        // `folder`.
                        var _ = _activeDirectoryInfo.GetFiles()
                            .Where(f => !f.Name.Equals(_oneFolder.Name, StringComparison.OrdinalIgnoreCase))
                            .All(f =>
                            {
                                File.Move(f.FullName, Path.Combine(_originalDirectoryInfo.FullName, f.Name));
                                _refinementLevel++;
                                return true;
                            })
                            &&
                            _activeDirectoryInfo.GetDirectories()
                            .Where(f => !f.Name.Equals(_oneFolder.Name, StringComparison.OrdinalIgnoreCase))
                            .All(f =>
                            {
                                Directory.Move(f.FullName, Path.Combine(_originalDirectoryInfo.FullName, f.Name));
                                _refinementLevel++;
                                return true;
                            });

                        // Deletes the wrapper recursively, including any now-empty intermediate
                        // folders such as B in deep mode.
                        _oneFolder.Delete(true);
                        if (!string.IsNullOrEmpty(_swapPath))
                        {
                            if (_isFile is DirectoryInfo)
                                Directory.Move(_swapPath, Path.Combine(_originalDirectoryInfo.FullName, _isFile.Name));
                            else
                                File.Move(_swapPath, Path.Combine(_originalDirectoryInfo.FullName, _isFile.Name));
                            ++_refinementLevel;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Reports the folder and message through `ZWI.C`, then rethrows, so callers still
                // see the failure.
                ZWI.C(WEB.U(244762), folder, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads a whole asset as text. On any error it calls `ZWI.NU` and returns an empty string,
        /// so callers cannot tell a failed read from an empty asset.
        /// </summary>
        internal static string FileContent(string file)
        {
            try
            {
                using (var reader = new StreamReader(VL.AssetManager.Open(file)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                ZWI.NU(WEB.U(244817), e.ToString());
                return string.Empty;
            }
        }
    }
}
