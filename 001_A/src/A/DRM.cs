/*
 * Unpacks compressed byte data and ZIP streams with SharpZipLib. The byte overloads return the
 * first ZIP entry as a rewound MemoryStream, or a whole GZip payload as an array. The stream
 * overloads extract every entry into a folder, skip entries whose resolved path leaves that folder
 * and enforce size caps. Each method sets the static ZipStrings.CodePage before reading, and
 * extraction logs a summary whether it finishes, returns early or throws.
 */
using System;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Pelvedor;

namespace A {
	internal sealed class DRM
	{
		public DRM()
		{
			
		}


		/// <summary>
		/// Reads only the entry reached by one GetNextEntry call, so later entries are ignored; the
		/// returned stream is not disposed here and belongs to the caller.
		/// </summary>
		internal static MemoryStream D(byte[] D)
		{
			// Inputs shorter than five bytes are rejected with the same ArgumentNullException as
			// null.
			if (D == null || D.Length < 5)
				throw new ArgumentNullException(KHJ.J(499465));

			MemoryStream ds = new MemoryStream();

			using (var compressedStream = new MemoryStream(D))
			{
				// ZipStrings.CodePage is static, so this setting also applies to any other ZIP
				// reading in the process.
				ZipStrings.CodePage = 0;

				using (var inStream = new ZipInputStream(compressedStream))
				{
					ZipEntry entry = inStream.GetNextEntry();

					int size;
					byte[] buffer = new byte[2048];
					while ((size = inStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						ds.Write(buffer, 0, size);
					}

					// Rewound so the caller reads from the start rather than from the end left by
					// the copy.
					ds.Position = 0;
					return ds;
				}

			}
		}

		internal static byte[] arr(byte[] D)
		{
			NWM.D(KHJ.J(499496), D);
			using (var resultStream = new MemoryStream())
			using (var compressedStream = new MemoryStream(D))
			{
				ZipStrings.CodePage = 0;
				using (var gzipStream = new GZipInputStream(compressedStream))
				{
					int size;
					byte[] buffer = new byte[2048];
					while ((size = gzipStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						resultStream.Write(buffer, 0, size);
					}

					resultStream.Position = 0;
					return resultStream.ToArray();
				}
			}
		}


		/// <summary>
		/// Passes TimeSpan.Zero, so extracted files keep the times they get when written.
		/// </summary>
		internal static void D(System.IO.Stream D, string J, bool H = true)
		{
			DRM.D(D, J, TimeSpan.Zero, H);
		}

		/// <summary>
		/// J is the target folder, H how far before now each extracted file is dated, and U whether
		/// J is wiped first. A null or unreadable stream returns without extracting, but the
		/// finally block still logs a summary.
		/// </summary>
		internal static void D(System.IO.Stream D, string J, TimeSpan H, bool U = true)
		{
			long totalSize = 0;
			int directoryCount = 0;
			int fileCount = 0;
			DateTime startTime = DateTime.UtcNow;
			try
			{
				if (D == null || !D.CanRead)
					return;

				if (U)
				{
					if (System.IO.Directory.Exists(J))
						new System.IO.DirectoryInfo(J).Delete(true); //remove directory & all files
				}
				if (!System.IO.Directory.Exists(J))
					System.IO.Directory.CreateDirectory(J);

				//specifying code page fixes other anomalies
				ZipStrings.CodePage = 0;

				using (ZipInputStream ZipInput = new ZipInputStream(D))
				{
					ZipEntry theEntry;
					while ((theEntry = ZipInput.GetNextEntry()) != null)
					{
						// Checked before each entry against the bytes counted so far, so
						// extraction aborts once the running total passes 4 GiB (4,294,967,296
						// bytes); files already written stay on disk.
						if (totalSize > 4 * 1073741824L) { // max 4GB
							throw new System.ApplicationException(KHJ.J(499519));
						}

						if (theEntry.IsDirectory)
						{
							directoryCount++;
							var directoryPath = ResolveEntryPath(J, theEntry.Name);
							if (directoryPath == null)
								continue;
							if (!System.IO.Directory.Exists(directoryPath)) {
								System.IO.Directory.CreateDirectory(directoryPath);
							}
							continue;
						}

						fileCount++;
						// A single entry declared above 64 MiB (67,108,864 bytes) aborts the whole
						// extraction; entries of unknown size (-1) pass this check and are added
						// to the total as they are read.
						if (theEntry.Size > 64 * 1048576) {
							throw new System.ApplicationException(string.Format(KHJ.J(499580), theEntry.Name, A.AHD.Y(theEntry.Size)));
						}

						if (theEntry.Size >= 0)
							totalSize += theEntry.Size;

						var filePath = ResolveEntryPath(J, theEntry.Name);
						if (filePath == null)
							continue;
						if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(filePath))) {
							System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
						}

						// An error opening, writing or re-dating one file is logged by the catch
						// below, and the remaining entries are still extracted.
						try
						{
							using (System.IO.FileStream fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite)) {
								int count;
								byte[] buffer = new byte[2048];
								while ((count = ZipInput.Read(buffer, 0, buffer.Length)) > 0)
								{
									if (theEntry.Size >= 0)
									{
										// Runs before each write, so copying stops on the first
										// read after the file already holds more than the declared
										// size.
										if (fileStream.Position > theEntry.Size) {
											break;
										}
									}
									else
									{
										totalSize += count;
									}
									fileStream.Write(buffer, 0, count);
								}
							}

							//edit time on file to match day it was created, rather than when extraction occurred
							if (H != TimeSpan.Zero)
							{
								System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                                fileInfo.CreationTime = fileInfo.LastWriteTime = fileInfo.LastAccessTime = System.DateTime.Now.Add(-H);
							}
						}
						catch (System.Exception ex)
						{
							KSM logEntry = KSM.W(ex);
						}
					} // while
				}
			}
			finally
			{
				KSM summaryEntry = KSM.MD(KHJ.J(499635), A.AHD.Y(totalSize), A.HOM.D(startTime), fileCount, directoryCount);
			}
		}

		/// <summary>
		/// Returns the full path for an entry under baseFolder, or null when it lands elsewhere.
		/// The trailing separator stops a sibling such as out2 from passing the prefix test for
		/// out; e.g. root /data/out/ with entry ../etc/x gives /data/etc/x and so null.
		/// </summary>
		private static string ResolveEntryPath(string baseFolder, string entryName)
		{
			string root = System.IO.Path.GetFullPath(baseFolder);
			string separator = System.IO.Path.DirectorySeparatorChar.ToString();
			if (!root.EndsWith(separator, StringComparison.Ordinal))
				root += separator;
			string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, entryName));
			return fullPath.StartsWith(root, StringComparison.Ordinal) ? fullPath : null;
		}

	}
}
