/*
 * Decompresses archives with SharpZipLib: the first entry of a zip into a memory stream, a gzip
 * payload into a byte array, or a whole zip into a folder. Extraction to disk checks every entry.
 * Paths that resolve outside the target folder are skipped, a single file may not exceed 64 MiB
 * (67108864 bytes), and the total may not exceed 4 GiB (4294967296 bytes). Each method sets
 * ZipStrings.CodePage, a library-wide setting, before reading.
 */
namespace Pelvedor
{
	using System;
	using System.IO;
	using System.Linq;

	using ICSharpCode.SharpZipLib;
	using ICSharpCode.SharpZipLib.Zip;

	using ZipConstants = ICSharpCode.SharpZipLib.Zip.ZipConstants;
	using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;
	using ZipInputStream = ICSharpCode.SharpZipLib.Zip.ZipInputStream;
	using GZipInputStream = ICSharpCode.SharpZipLib.GZip.GZipInputStream;

	internal class ZipUtils
	{
		/// <summary>
		/// NOTE! Used to extract transfers from server in "Deployment" format!
		/// </summary>
		/// <param name="deploymentData"></param>
		/// <returns></returns>
		internal static MemoryStream ExtractDeployment(byte[] deploymentData)
		{
			// Null input or fewer than 5 bytes is rejected with ArgumentNullException.
			if (deploymentData == null || deploymentData.Length < 5)
				throw new ArgumentNullException("Deployment data");
			var deploymentZip = new MemoryStream();
			using (MemoryStream ms = new MemoryStream(deploymentData))
			{
				ZipStrings.CodePage = 0; // Important! Otherwise will fuck up filenames non english!
				using (ZipInputStream zStream = new ZipInputStream(ms))
				{
					zStream.GetNextEntry(); // Always .appz?
					int size;
					byte[] data = new byte[2048];
					// Only the first entry is copied, and any later entries are ignored. The
					// result is rewound so the caller reads it from the start.
					while ((size = zStream.Read(data, 0, data.Length)) > 0)
					{
						deploymentZip.Write(data, 0, size);
					}
					deploymentZip.Position = 0;
					return deploymentZip;
				}
			}
		}

		/// <summary>
		///  Get the zipstream from a gzipped stream
		/// </summary>
		/// <param name="gzippedData"></param>
		/// <returns></returns>
		internal static byte[] ExtractGZip(byte[] gzippedData)
		{
			Arg.NotNull("gzippedData", gzippedData);
			// ToArray copies the result out before the using blocks dispose both streams.
			MemoryStream ms = new MemoryStream(), stream = new MemoryStream(gzippedData);
			using (ms)
			using (stream)
			{
				ZipStrings.CodePage = 0; // Important! Otherwise will fuck up filenames non english!
				using (GZipInputStream zStream = new GZipInputStream(stream))
				{

					int size;
					byte[] data = new byte[2048];
					while ((size = zStream.Read(data, 0, data.Length)) > 0)
					{
						ms.Write(data, 0, size);
					}
					ms.Position = 0;
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Extract a zip stream to disk
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="extractDir"></param>
		internal static void Extract(Stream stream, string extractDir, bool deleteIfExists = true)
		{
			// Extracts with no change to file times.
			ExtractWithOffset(stream, extractDir, TimeSpan.Zero, deleteIfExists);
		}

		/// <summary>
		/// Extract a zip stream to disk
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="extractDir"></param>
		internal static void ExtractWithOffset(Stream stream, string extractDir,TimeSpan creationOffset, bool deleteIfExists = true)
		{
			long bytesExtracted = 0;
			int folders = 0;
			int files = 0;

			DateTime ts = DateTime.UtcNow;

			try
			{
				// **NOTE!** **DANGER!** - Do not attempt {stream.SetLength(stream.Length-1);} 
				// There is some kind of corruption bug in SharedLibZip that will be triggered at EOF filestreams of 16322 bytes

				if (stream == null || stream.CanRead == false)
					return;

				// With deleteIfExists, the target folder and everything in it are removed first;
				// otherwise entries overwrite files of the same name and other files stay.
				if (deleteIfExists && Directory.Exists(extractDir))
					new DirectoryInfo(extractDir).Delete(true);

				if (!Directory.Exists(extractDir))
					Directory.CreateDirectory(extractDir);

				ZipStrings.CodePage = 0; // Important! Otherwise will fuck up filenames non english!
				using (ZipInputStream zStream = new ZipInputStream(stream))
				{
					if (bytesExtracted > 4294967296L)
					{
						throw new ApplicationException("Extracted archive exceeds 4Gb.");
					}

					ZipEntry zEntry;
					int size;
					byte[] data = new byte[2048];
					while ((zEntry = zStream.GetNextEntry()) != null)
					{
						if (zEntry.IsDirectory)
						{
							folders++;
							var dir = Path.Combine(extractDir, zEntry.Name);
							// Entries whose combined path escapes extractDir, for example names
							// with ".." segments, are skipped but still counted.
							if (!IsInside(extractDir, dir))
								continue;
							if (!Directory.Exists(dir))
								Directory.CreateDirectory(dir);
						}
						else
						{
							files++;
							// A declared size is checked and added to the total before any bytes
							// are written. Entries of unknown (negative) size are counted as their
							// bytes are read instead.
							if (zEntry.Size > 67108864L)
							{
								throw new ApplicationException(string.Format("File {0}({1}) exceeds 64Mb.", zEntry.Name, Util.BytesSize(zEntry.Size)));
							}

							if (zEntry.Size >= 0)
								bytesExtracted += zEntry.Size;
							if (bytesExtracted > 4294967296L)
								throw new ApplicationException("Extracted archive exceeds 4Gb.");


							string filename = Path.Combine(extractDir, zEntry.Name);
							if (!IsInside(extractDir, filename))
								continue;
							if (!Directory.Exists(Path.GetDirectoryName(filename)))
								Directory.CreateDirectory(Path.GetDirectoryName(filename));

							try
							{
								// FileMode.Create truncates any existing file of the same name.
								using (FileStream fStream = File.Open(filename, FileMode.Create, FileAccess.ReadWrite))
								{
									while ((size = zStream.Read(data, 0, data.Length)) > 0)
									{
										if (zEntry.Size >= 0 && fStream.Position > zEntry.Size)
											break;

										// For unknown-size entries, each block is added to the
										// total, and the 64 MiB limit is checked against the file
										// position plus the block.
										if (zEntry.Size < 0)
											bytesExtracted += size;
										if (zEntry.Size < 0 && fStream.Position + size > 67108864L)
											throw new ApplicationException(string.Format("File {0}({1}) exceeds 64Mb.", zEntry.Name, Util.BytesSize(fStream.Position + size)));
										if (bytesExtracted > 4294967296L)
											throw new ApplicationException("Extracted archive exceeds 4Gb.");
										fStream.Write(data, 0, size);
									}
								}

								// A non-zero offset sets the creation, last-write and last-access
								// times to the current local time minus the offset, so an offset
								// of one hour makes the file look an hour old.
								if (creationOffset != TimeSpan.Zero)
								{
									var fi = new FileInfo(filename);
									DateTime dt;
									fi.LastAccessTime = fi.LastWriteTime = fi.CreationTime = dt = DateTime.Now.Add(-creationOffset);
								}
							}
							catch (Exception exc)
							{
								Log.Error(exc);
							}
						}
					}
				}
			}
			finally
			{
				// Runs even when extraction throws or the stream is unreadable, and reports what
				// was counted up to that point.
				Log.Info("Extracted {0} in {1} (files:{2:D}, dirs:{3:D}).", Util.BytesSize(bytesExtracted), SharedUtil.DurationSince(ts), files, folders);
			}
		}

		private static bool IsInside(string root, string path)
		{
			// One trailing separator on the root stops a sibling folder that shares its prefix
			// from counting as inside.
			var rootPath = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(rootPath, StringComparison.Ordinal);
		}
	}
}
