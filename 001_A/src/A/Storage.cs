using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LanvaVo.Core;
#if A
using LanvaVo.Core.A;
#elif I
using LanvaVo.Core.I;
#elif Q
using LanvaVo.Core.Q;
#endif

namespace A
{
    /// <summary>
    /// File Storage Manager
    /// </summary>
    internal static class Storage
	{
		private const int BackupCount = 2;
        private static object SyncRoot = new object();
        private static string[] PermanentFolders = new string[] { OJK.N(96729) };
        /// <summary>
        /// Folder contents are never deleted
        /// </summary>
        private static bool IsPermanentFolder(string name)
        {
            return UBL.GL && PermanentFolders.Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns full path of file
        /// </summary>
        private static string GetFullPath(Pelvedor.ApplicationInfo app, string fileName)
        {
            string result = app != null ? app.CacheFolder : MOL.CacheFolder;
            if (result == null)
            {
                return null;
            }

            if (IsPermanentFolder(fileName))
            {
                if (string.IsNullOrEmpty(KXL.EN.SimulatorConfiguration[OJK.N(95985)]))
                {
                    YK n = YK.U(OJK.N(96016));
                }
                else
                {
                    result = System.IO.Path.Combine(KXL.EN.SimulatorConfiguration[OJK.N(95985)], MOL.ML(OJK.N(96166)) ?? OJK.N(96181));
                    if (app != null && app != Pelvedor.ApplicationInfo.Empty)
                    {
                        result = System.IO.Path.Combine(result, app.Id.ToString());
                    }
                }
            }

            return System.IO.Path.Combine(result, fileName);
        }

        /// <summary>
        /// Checks if file exists in storage.
        /// Thread safe
        /// </summary>
        internal static bool Exists(Pelvedor.ApplicationInfo app, string fileName)
        {
            lock (SyncRoot)
            {
                if (!fileName.Contains('*'))
                {
                    return File.Exists(GetFullPath(app, fileName));
                }

                DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(app != null ? app.CacheFolder : MOL.CacheFolder));
                if (directoryInfo == null || !directoryInfo.Exists)
                {
                    return false;
                }

                return directoryInfo.GetFiles(fileName).Select(file => file.Name).Count() > 0;
            }
        }

        /// <summary>
        /// Rotates given file. If source parameter is not null, then move will be performed
        /// instead of copy operation
        /// </summary>
        internal static void RotateFile(string path, int count, string source = null)
        {
            lock (SyncRoot)
            {
                if (source == null)
                {
                    if (!File.Exists(path))
                    {
                        return;
                    }
                }
                else if (!File.Exists(source))
                {
                    return;
                }

                string text2 = string.Format(OJK.N(49857), path, count);
                if (File.Exists(text2))
                {
                    File.Delete(text2);
                }

                for (int num = count - 1; num > 0; num--)
                {
                    string text3 = text2;
                    text2 = string.Format(OJK.N(49857), path, num);
                    if (File.Exists(text2))
                    {
                        File.Move(text2, text3);
                    }
                }

                if (source != null)
                {
                    File.Move(source, text2);
                    return;
                }

                File.Copy(path, text2);
            }
        }

        /// <summary>
        /// Deletes the specified file
        /// </summary>
        internal static void Delete(Pelvedor.ApplicationInfo app, string fileName)
        {
            DeleteAllExcept(app, fileName, null);
        }
#pragma warning disable 1574, 1723
        /// <summary>
        /// Deletes all files in cache excluding given ones
        /// </summary>
        internal static void DeleteAllExcept(Pelvedor.ApplicationInfo app, string pattern, params string[] excluded)
        {
            string[] exclusions = excluded;
            if (exclusions == null)
            {
                exclusions = new string[0];
            }
            lock (SyncRoot)
            {
                if (!pattern.Contains('*'))
                {
                    DeleteFile(app, pattern);
                    return;
                }

                DirectoryInfo directory = new DirectoryInfo(Path.Combine(app != null ? app.CacheFolder : MOL.CacheFolder));
                FileInfo[] files = directory.GetFiles(pattern);
                files.Where(file => !exclusions.Contains(file.Name, StringComparer.OrdinalIgnoreCase))
                    .Select(file => file.Name)
                    .ToList()
                    .ForEach(name => DeleteFile(app, name));
            }
        }
#pragma warning restore 1574, 1723
        /// <summary>
        /// Deletes the specified file
        /// </summary>
        internal static void DeleteFile(Pelvedor.ApplicationInfo app, string fileName)
        {
            lock (SyncRoot)
            {
                string text = GetFullPath(app, fileName);
                if (!File.Exists(text))
                {
                    return;
                }

                string path = text + OJK.N(96196);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                try
                {
                    File.Delete(text);
                }
                catch
                {
                    try
                    {
                        File.Move(text, text + OJK.N(96196));
                    }
                    catch
                    {
                        if (UBL.GL)
                        {
                            YK y = YK.U(OJK.N(96205), text);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks if file exists in storage.
        /// </summary>
        internal static bool FileExists(string path)
        {
            lock (SyncRoot)
            {
                return File.Exists(path);
            }
        }
        /// <summary>
        /// Opens a text reader. Close it afterwards by calling the Close() method
        /// </summary>
        internal static StreamReader OpenText(string path)
        {
            lock (SyncRoot)
            {
                return File.OpenText(path);
            }
        }
        /// <summary>
        /// Passes the path of an existing file to the reader
        /// </summary>
        internal static void ReadFile(Pelvedor.ApplicationInfo app, string fileName, Action<string> reader)
        {
            lock (SyncRoot)
            {
                string text = ((!File.Exists(fileName)) ? GetFullPath(app, fileName) : fileName);
                if (File.Exists(text))
                {
                    try
                    {
                        reader(text);
                    }
                    catch (Exception ex)
                    {
                        if (HandleFileException(text, ex))
                        {
                            return;
                        }

                        throw;
                    }
                }
            }
        }

        internal static void RestoreBackup(string path)
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                string text = string.Format(OJK.N(96252), path);
                try
                {
                    lock (SyncRoot)
                    {
                        if (File.Exists(text))
                        {
                            if (File.Exists(path))
                            {
                                File.Delete(path);
                            }

                            File.Move(text, path);
                        }
                        else
                        {
                            YK n = YK.QL(OJK.N(96263), path);
                            return;
                        }

                        int num = 2;
                        string text2 = string.Format(OJK.N(96300), path, num);
                        while (File.Exists(text2))
                        {
                            File.Move(text2, text);
                            text = text2;
                            num++;
                            text2 = string.Format(OJK.N(96300), path, num);
                        }
                        YK w = YK.QL(OJK.N(96319), path, num);
                    }
                }
                catch (Exception ex)
                {
                    YK by = YK.QL(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Returns whether the exception raised for the file may be ignored
        /// </summary>
        internal static bool HandleFileException(string path, Exception exception)
        {
            if (exception == null)
            {
                return true;
            }

            if (!UBL.GL)
            {
                return false;
            }

            object obj;
            if (UBL.MitaDex == null)
            {
                obj = Pelvedor.ApplicationInfo.Empty;
            }
            else
            {
                Pelvedor.ApplicationInfo current = UBL.MitaDex.QN;
                obj = (object)current ?? Pelvedor.ApplicationInfo.Empty;
            }

            return true;
        }
        /// <summary>
        /// Opens the file. If it's not found, then if specified, the storeFileToCache method will be called
        /// </summary>
        internal static void OpenFile(Pelvedor.ApplicationInfo app, string fileName, Action<string> reader, Action<string> storeFileToCache = null)
        {
            using (new LOL(OJK.N(96388) + fileName, false))
            {
                lock (SyncRoot)
                {
                    string text = GetFullPath(app, fileName);
                    if (!Directory.Exists(Path.GetDirectoryName(text)))
                    {
                        DirectoryInfo directoryInfo = Directory.CreateDirectory(Path.GetDirectoryName(text));
                    }

                    if (!File.Exists(text) && storeFileToCache != null)
                    {
                        try
                        {
                            storeFileToCache(text);
                        }
                        catch (Exception ex)
                        {
                            if (!HandleFileException(text, ex))
                            {
                                throw;
                            }
                        }
                    }

                    try
                    {
                        reader(text);
                        return;
                    }
                    catch (Exception ex2)
                    {
                        if (!HandleFileException(text, ex2))
                        {
                            throw;
                        }

                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Encodes the specified stream and writes it to the file
        /// </summary>
        internal static void WriteEncoded(Pelvedor.ApplicationInfo app, string fileName, JL codec, System.IO.MemoryStream source)
        {
            if (codec == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    codec.I(source, memoryStream);
                    memoryStream.Position = 0L;
                    WriteBytes(app, fileName, memoryStream.ToArray(), false);
                }
            }
        }
        /// <summary>
        /// Writes the specified stream to the file using safe + fast replace method
        /// </summary>
        internal static void WriteFile(Pelvedor.ApplicationInfo app, string fileName, Action<string> writer, bool keepBackup = false)
        {
            using (new LOL(OJK.N(96403) + fileName, false))
            {
                lock (SyncRoot)
                {
                    string text = MOL.CacheFolder;
                    if (app != null)
                    {
                        if (!Directory.Exists(app.CacheFolder))
                        {
                            DirectoryInfo directoryInfo = Directory.CreateDirectory(app.CacheFolder);
                        }

                        _ = app.CacheFolder;
                    }

                    string text2 = GetFullPath(app, fileName);
                    string path;
                    do
                    {
                        int randomValue = new Random((int)DateTime.UtcNow.Ticks).Next(100);
                        path = text2 + string.Format(OJK.N(96422), randomValue);
                    } while (File.Exists(path));

                    try
                    {
                        string directoryName = Path.GetDirectoryName(path);
                        if (!Directory.Exists(directoryName))
                        {
                            DirectoryInfo directoryInfo2 = Directory.CreateDirectory(directoryName);
                        }

                        try
                        {
                            writer(path);
                        }
                        catch (Exception ex)
                        {
                            if (!HandleFileException(path, ex))
                            {
                                throw;
                            }

                            return;
                        }

                        if (keepBackup)
                        {
                            RotateFile(text2, 2, text2);
                        }
                        else if (File.Exists(text2))
                        {
                            File.Delete(text2);
                        }

                        File.Move(path, text2);
                    }
                    catch (Exception ex2)
                    {
                        YK @is = YK.U(OJK.N(96445), fileName, ex2);
                    }
                    finally
                    {
                        try
                        {
                            if (File.Exists(path))
                            {
                                File.Delete(path);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the file to the storage
        /// </summary>
        internal static void WriteBytes(Pelvedor.ApplicationInfo app, string fileName, byte[] data, bool keepBackup = false)
        {
	        WriteFile(app, fileName, path => File.WriteAllBytes(path, data), keepBackup);
        }

        /// <summary>
        /// Moves the files from one folder to another
        /// </summary>
        internal static void MoveFiles(DirectoryInfo source, DirectoryInfo target, bool overwrite = true)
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
                        DirectoryInfo directoryInfo = Directory.CreateDirectory(target.FullName);
                    }
                    catch
                    {
                    }
                }

                FileInfo[] files = source.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    string text = Path.Combine(target.ToString(), fileInfo.Name);
                    if (!File.Exists(text))
                    {
                        fileInfo.MoveTo(text);
                    }
                    else if (text.Equals(fileInfo.FullName))
                    {
                        if (overwrite)
                        {
                            File.Delete(text);
                            fileInfo.MoveTo(text);
                        }
                    }
                    else if (overwrite)
                    {
                        string path = Path.Combine(target.ToString(), OJK.N(96496) + fileInfo.Name);
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        fileInfo.MoveTo(path);
                        File.Delete(text);
                        File.Move(path, text);
                    }
                }

                _ = source.GetDirectories().All(delegate (DirectoryInfo folder)
                {
                    if (folder.Name.StartsWith(OJK.N(2643)))
                    {
                        return true;
                    }

                    DirectoryInfo directoryInfo2 = target.CreateSubdirectory(folder.Name);
                    MoveFiles(folder, directoryInfo2, true);
                    return true;
                });
            }
        }
#pragma warning disable 1574, 1723
        /// <summary>
        /// Decodes the file from the storage into the target stream
        /// </summary>
        internal static void ReadEncoded(Pelvedor.ApplicationInfo app, string fileName, JL codec, System.IO.MemoryStream target)
        {
            lock (SyncRoot)
            {
                ReadFile(app, fileName, delegate (string path)
                {
                    using (FileStream fileStream = File.OpenRead(path))
                    {
                        try
                        {
                            codec.J(fileStream, target);
                        }
                        catch (System.Security.SecurityException)
                        {
                            fileStream.Position = 0L;
                            target.Position = 0L;
                            fileStream.CopyTo(target);
                        }
                        finally
                        {
                            target.Position = 0L;
                        }
                    }
                });
            }
        }
#pragma warning restore 1574, 1723
        /// <summary>
        /// Deletes files matching the pattern that are older than the specified amount of hours or empty, and returns the remaining ones
        /// </summary>
        internal static List<string> CleanupExpiredFiles(Pelvedor.ApplicationInfo app, string pattern, int hours = 8, bool keepFiles = false, int limit = 3)
        {
            string folderPath = app != null ? app.CacheFolder : MOL.CacheFolder;
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(pattern))
            {
                return result;
            }

            DateTime cutoff = DateTime.UtcNow.AddHours(-hours);
            lock (SyncRoot)
            {
                DirectoryInfo dir = new DirectoryInfo(folderPath);
                FileSystemInfo[] infos = dir.GetFileSystemInfos(pattern);
                _ = infos.OrderByDescending(info => info.CreationTimeUtc).All(delegate (FileSystemInfo info)
                {
                    if (info.CreationTimeUtc <= cutoff)
                    {
                        if (!keepFiles)
                        {
                            try
                            {
                                info.Delete();
                            }
                            catch (IOException)
                            {
                            }
                        }

                        return true;
                    }

                    string fullName = info.FullName;
                    try
                    {
                        FileInfo fileInfo = new FileInfo(fullName);
                        if (fileInfo.Length < 1)
                        {
                            if (!keepFiles)
                            {
                                info.Delete();
                            }

                            return true;
                        }

                        result.Add(fullName);
                    }
                    catch (IOException)
                    {
	                    // Could not add
                        YK l = YK.QL(OJK.N(563870), fullName);
                    }

                    return true;
                });
            }

            return result;
        }
        /// <summary>
        /// Moves the contents of matching cache folders that are not in upper case into upper case folders
        /// </summary>
        internal static void CleanupStorage()
        {
            lock (SyncRoot)
            {
                if (!MOL.CacheFolder.Contains(OJK.N(96499)))
                {
                    return;
                }

                try
                {
                    List<string> movedFolders = new List<string>();
                    List<string> uppercaseFolders = new List<string>();
                    _ = new DirectoryInfo(MOL.CacheFolder).GetDirectories()
                        .Where(folder => LSL.C(folder.Name) || folder.Name.Equals(OJK.N(18779), StringComparison.OrdinalIgnoreCase))
                        .Where(folder => !folder.Name.Equals(folder.Name.ToUpperInvariant()))
                        .All(delegate (DirectoryInfo folder)
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(folder.Parent.FullName, OJK.N(96496) + folder.Name.ToUpperInvariant()));
                            MoveFiles(folder, directoryInfo, true);
                            uppercaseFolders.Add(directoryInfo.Name);
                            movedFolders.Add(folder.FullName);
                            return true;
                        });
                    if (movedFolders.Count > 0)
                        movedFolders.ForEach(path => Directory.Delete(path, true));

                    if (uppercaseFolders.Count > 0)
                        uppercaseFolders.ForEach(delegate (string name)
                        {
                            string target = Path.Combine(MOL.CacheFolder, name.Remove(0, 1));
                            if (Directory.Exists(target))
                            {
                                Directory.Delete(target);
                            }

                            Directory.Move(Path.Combine(MOL.CacheFolder, name), target);
                        });
                }
                catch (Exception ex)
                {
                    YK by = YK.QL(ex.ToString());
                }
            }
        }
        internal static int GetBackupCount(string path)
        {
            int result = 0;
            lock (SyncRoot)
            {
            }

            return result;
        }
        internal static void DeleteFileAt(string path)
        {
            PEL.N(OJK.N(96530), path);
            lock (SyncRoot)
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
        internal static void RunLocked(Action action)
        {
            PEL.Q(OJK.N(96539), action);
            lock (SyncRoot)
            {
                action();
            }
        }
        /// <summary>
        /// Moves the contents of a chain of single nested folders up into the specified folder.
        /// </summary>
	    /// <param name="path">Folder to perform the cleanup in</param>
        /// <param name="deep">If set to true descends up to five levels of nested folders</param>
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
					DirectoryInfo root = new DirectoryInfo(path);
					DirectoryInfo directoryInfo = root;
					int num = (deep ? 5 : 1);
                    int num2 = 0;
					int num3 = 0;
					while (directoryInfo.GetFiles().Count() < 1 && directoryInfo.GetDirectories().Count() == 1
                        && (num2 = num2 + 1) <= num)
					{
						// just jump into it
						directoryInfo = directoryInfo.GetDirectories().FirstOrDefault();
					}

					if (directoryInfo != root)
					{
                        DirectoryInfo topFolder = root.GetDirectories().FirstOrDefault();
						FileSystemInfo fileSystemInfo = directoryInfo.GetFileSystemInfos().FirstOrDefault(info => info.Name.Equals(topFolder.Name, StringComparison.OrdinalIgnoreCase));
						string text = string.Empty;
						if (fileSystemInfo != null)
						{
							int num4 = 0;
							text = Path.Combine(root.FullName, fileSystemInfo.Name + string.Format(OJK.N(96558), ++num4));
							while (File.Exists(text))
							{
								text = Path.Combine(root.FullName, fileSystemInfo.Name + string.Format(OJK.N(96558), ++num4));
							}

							if (fileSystemInfo is DirectoryInfo)
								Directory.Move(fileSystemInfo.FullName, text);
							else
								File.Move(fileSystemInfo.FullName, text);
						}

						bool flag = directoryInfo.GetFiles().Where(file => !file.Name.Equals(topFolder.Name, StringComparison.OrdinalIgnoreCase)).All(delegate (FileInfo file)
						{
							File.Move(file.FullName, Path.Combine(root.FullName, file.Name));
							num3++;
							return true;
						});
						bool flag2 = directoryInfo.GetDirectories().Where(folder => !folder.Name.Equals(topFolder.Name, StringComparison.OrdinalIgnoreCase)).All(delegate (DirectoryInfo folder)
						{
							Directory.Move(folder.FullName, Path.Combine(root.FullName, folder.Name));
							num3++;
							return true;
						});
						topFolder.Delete(true);
						if (!string.IsNullOrEmpty(text))
						{
							if (fileSystemInfo is DirectoryInfo)
								Directory.Move(text, Path.Combine(root.FullName, fileSystemInfo.Name));
							else
								File.Move(text, Path.Combine(root.FullName, fileSystemInfo.Name));
							num3++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				YK bep = YK.U(OJK.N(96573), path, ex.Message);
				throw;
			}
		}

        /// <summary>
        /// Reads contents of text file
        /// </summary>
        internal static string ReadAsset(string path)
        {
            try
            {
                using (StreamReader streamReader = new StreamReader(BJ.AssetManager.Open(path)))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                YK n = YK.H(OJK.N(96628), ex.ToString());
                return string.Empty;
            }
        }
	}
}
