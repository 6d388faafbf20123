/*
 * Fetches packages and single files through a byte-array cache and installs them on disk.
 * GetPackage records the package folder and requests a download. RequestFile either deletes a
 * local file, or queues a GUID key mapped to a file path and requests that file. TAI handles a
 * finished key: a queued key has its bytes written to the file, and any other key is unpacked as a
 * package and swapped into place. pendingFiles is shared under a lock, and installingPackage
 * blocks a second install of the same key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace A
{
	internal sealed class PackageCache : UOJ<string>
	{
		private static readonly string MarkerFileName = UXG.I(561404);

		/// <summary>
		/// Static, so the in-progress key is shared by every instance; empty means no install is
		/// running.
		/// </summary>
		private static string installingPackage = string.Empty;

		private Dictionary<string, string> pendingFiles;

		private string packageFolder;

		private FSJ<string, byte[]> cache;

		public FSJ<string, byte[]> Cache
		{
			get
			{
				return cache;
			}
			private set
			{
				cache = value;
			}
		}

		public event EventHandler Updated;

		public event EventHandler Failed;

		public PackageCache()
		{
			pendingFiles = new Dictionary<string, string>();
			packageFolder = string.Empty;

			int length = 10;
			string name = UXG.I(184191);
			byte[] value = new byte[0];
			Cache = new FSJ<string, byte[]>(length, name, value, new FSJ<string, byte[]>.RSJ(stream => stream.ToArray()), new TimeSpan(1, 0, 0), 8, null);
		}

		/// <summary>
		/// False until GetPackage has set a folder and that folder holds the marker file written
		/// during install.
		/// </summary>
		public bool IsPackageFolderValid
		{
			get
			{
				if (string.IsNullOrEmpty(packageFolder))
				{
					return false;
				}
				return File.Exists(Path.Combine(packageFolder, MarkerFileName));
			}
		}

		public byte[] GetPackage(string packageName, bool forceDownload = false)
		{
			packageFolder = Path.Combine(CEI.MitaDex.GI.CacheFolder, UXG.I(184191), packageName);
			var request = new PQJ(
				string.Format(UXG.I(561017), CEI.MitaDex.BaseUrl, packageName),
				packageName,
				"",
				null,
				null);

			return Cache.U(packageName, request, this, forceDownload, new GSJ((sender, args) => RaiseFailed(sender as Exception)));
		}

		/// <summary>
		/// An empty downloadPath means delete: pending entries for that path are dropped and the
		/// file is removed. Otherwise a fresh GUID key is mapped to the path and a forced download
		/// starts, and TAI later uses the key to find where to write. Errors are logged, not
		/// thrown.
		/// </summary>
		public void RequestFile(string baseFolder, string relativePath, string downloadPath)
		{
			try
			{
				string key = null;
				string filePath;
				lock (pendingFiles)
				{
					// A null path becomes empty, separators are unified and a leading separator is
					// added before the path is joined to baseFolder.
					string normalizedPath = relativePath ?? string.Empty;
					normalizedPath = normalizedPath.Replace(UXG.I(152140), UXG.I(87258));
					if (!normalizedPath.StartsWith(UXG.I(87258)))
					{
						normalizedPath = UXG.I(87258) + normalizedPath;
					}
					filePath = string.Format(UXG.I(561060), baseFolder, normalizedPath);
					if (string.IsNullOrEmpty(downloadPath))
					{
						if (pendingFiles.ContainsValue(filePath))
						{
							List<string> list = (
								from pair in pendingFiles
								where pair.Value.Equals(filePath, StringComparison.OrdinalIgnoreCase)
								select pair.Key).ToList();
							list.ForEach(pendingKey => pendingFiles.Remove(pendingKey));
						}
						IVI.Y(CEI.MitaDex.GI, filePath);
						return;
					}

					Guid guid = Guid.NewGuid();
					key = guid.ToString(UXG.I(224124));
					pendingFiles.Add(key, filePath);
				}
				byte[] data = Cache.U(key, new PQJ(string.Format(UXG.I(110078), CEI.MitaDex.WebDesignerUrl, downloadPath.Replace(UXG.I(152140), UXG.I(87258))), key, "", null, null), this, true, new GSJ((sender, args) => RaiseFailed(sender as Exception)));
			}
			catch (Exception ex)
			{
				GMI.O(ex);
			}
		}

		private void RaiseFailed(Exception ex)
		{
			try
			{
				if (Failed != null)
				{
					Failed(ex, EventArgs.Empty);
				}
			}
			catch (Exception ex2)
			{
				GMI.Q(ex2);
			}
		}

		private void RaiseUpdated()
		{
			try
			{
				if (Updated != null)
				{
					Updated(null, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				GMI.Q(ex);
			}
		}

		/// <summary>
		/// A key found in pendingFiles stands for a single file: it is removed, and its cached
		/// bytes are written to the mapped path unless they are null or empty. Any other key is
		/// treated as a package.
		/// </summary>
		public void TAI(string key)
		{
			bool success = false;
			lock (pendingFiles)
			{
				if (pendingFiles.ContainsKey(key))
				{
					string filePath = pendingFiles[key];
					pendingFiles.Remove(key);

					byte[] array = Cache.U(key, (VSJ)null);
					if (array == null || array.Length < 1)
					{
						GMI.IJ(UXG.I(561091), new object[0]);
						return;
					}
					IVI.U(CEI.MitaDex.GI, filePath, array, false);
					RaiseUpdated();
					return;
				}
			}

			byte[] package = Cache.U(key, (VSJ)null);
			if (package == null)
			{
				return;
			}

			GMI.IJ(UXG.I(561152), new object[] { ULJ.W((long)package.Length) });
			Pelvedor.ApplicationInfo applicationInfo = CEI.MitaDex.GI;
			string targetFolder = applicationInfo.CacheFolder + UXG.I(561193) + key;
			string tempFolder = targetFolder + UXG.I(561214);
			// Skips when this key is already being installed or its temp folder already exists.
			if (installingPackage.Equals(key) || Directory.Exists(tempFolder))
			{
				GMI.IJ(UXG.I(561231), new object[0]);
				return;
			}
			installingPackage = key;
			string markerFile = Path.Combine(tempFolder, MarkerFileName);
			IVI.amo(markerFile);
			try
			{
				try
				{
					using (MemoryStream memoryStream = new MemoryStream(package))
					{
						XKI.J(memoryStream, tempFolder, true);
					}
					IVI.U(tempFolder, true);
					Action writeMarker = () => File.WriteAllText(markerFile, string.Format(UXG.I(598167), DateTime.Now, DateTime.UtcNow));
					IVI.U(writeMarker);
					// Counts only top-level files, so the marker plus one extracted file, two in
					// all, is the least that passes.
					success = new DirectoryInfo(tempFolder).EnumerateFiles().Count() >= 2;
				}
				catch (Exception ex)
				{
					RaiseFailed(ex);
					success = false;
				}
			}
			finally
			{
				if (success)
				{
					try
					{
						// The old folder is moved to a backup first. If moving the new folder in
						// fails, the backup is moved back and the error is rethrown, so the target
						// keeps either the old content or the new.
						Action replaceFolder = () =>
						{
							if (Directory.Exists(targetFolder))
							{
								string backupFolder = targetFolder + UXG.I(598363);
								if (Directory.Exists(backupFolder))
								{
									Directory.Delete(backupFolder, true);
								}
								Directory.Move(targetFolder, backupFolder);
								try
								{
									Directory.Move(tempFolder, targetFolder);
								}
								catch
								{
									Directory.Move(backupFolder, targetFolder);
									throw;
								}
								Directory.Delete(backupFolder, true);
								return;
							}
							Directory.Move(tempFolder, targetFolder);
						};
						IVI.U(replaceFolder);
					}
					catch
					{
						GMI.Q(UXG.I(561296), new object[0]);
						success = false;
					}
				}
				// Runs after success or failure, deleting the temp folder and clearing
				// installingPackage so the guard above does not block a later attempt.
				if (Directory.Exists(tempFolder))
				{
					Directory.Delete(tempFolder, true);
				}
				installingPackage = string.Empty;
			}
			if (success)
			{
				GMI.BJ(UXG.I(184191), UXG.I(561369), new object[0]);
				RaiseUpdated();
			}
		}
	}
}
