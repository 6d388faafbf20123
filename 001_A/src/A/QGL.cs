/*
 * Decompression helpers built on SharpZipLib. Q(Byte[]) returns the first zip entry as a rewound
 * MemoryStream, and aqn inflates gzip data to a byte array. Q(Stream, …) extracts a whole zip
 * archive into a directory, enforcing a per-entry size limit and a running total. It drops entries
 * whose paths resolve outside the destination and can backdate file times. ZipStrings.CodePage is
 * a process-wide static that each method sets before reading.
 */
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Linq;

namespace A {
	class QGL {
		internal static MemoryStream Q(Byte[] data) {
			// Arrays shorter than 5 bytes are rejected with ArgumentNullException even when they
			// are not null.
			if (data == null || data.Length < 5)
				throw new ArgumentNullException(OJK.N(126700));
			// Not disposed here; the caller owns the returned stream.
			MemoryStream memoryStream1 = new MemoryStream();
			using (MemoryStream memoryStream2 = new MemoryStream(data)) {
				ZipStrings.CodePage = 0;
				using (ZipInputStream zipInputStream = new ZipInputStream(memoryStream2)) {
					// Only the first entry is read, because Read returns that entry's bytes until
					// its end.
					zipInputStream.GetNextEntry();
					Int32 count;
					Byte[] numArray = new Byte[2048];
					while ((count = zipInputStream.Read(numArray, 0, numArray.Length)) > 0)
						memoryStream1.Write(numArray, 0, count);
					memoryStream1.Position = 0L;
					return memoryStream1;
				}
			}
		}
		internal static Byte[] aqn(Byte[] data) {
			Pelvedor.Guard.NotNull(OJK.N(126731), data);
			using (MemoryStream memoryStream1 = new MemoryStream()) {
				using (MemoryStream memoryStream2 = new MemoryStream(data)) {
					ZipStrings.CodePage = 0;
					using (GZipInputStream gzipInputStream = new GZipInputStream(memoryStream2)) {
						Int32 count;
						Byte[] numArray = new Byte[2048];
						while ((count = gzipInputStream.Read(numArray, 0, numArray.Length)) > 0)
							memoryStream1.Write(numArray, 0, count);
						memoryStream1.Position = 0L;
						return memoryStream1.ToArray();
					}
				}
			}
		}
		/// <summary>
		/// Appending a trailing separator makes the prefix test match whole directory names, so a
		/// sibling such as dest2 does not pass for dest. An entry name such as ../x resolves
		/// outside and yields null. The comparison is ordinal, so it is case-sensitive.
		/// </summary>
		private static String EntryPath(String destination, String name) {
			String basePath = Path.GetFullPath(destination);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
				basePath += Path.DirectorySeparatorChar;
			String fullPath = Path.GetFullPath(Path.Combine(basePath, name ?? String.Empty));
			return fullPath.StartsWith(basePath, StringComparison.Ordinal) ? fullPath : null;
		}
		internal static void Q(Stream source, String destination, Boolean clean = true) {
			QGL.Q(source, destination, TimeSpan.Zero, clean);
		}
		internal static void Q(Stream source, String destination, TimeSpan age, Boolean clean = true) {
			Int64 totalBytes = 0;
			Int32 directoryCount = 0;
			Int32 fileCount = 0;
			DateTime utcNow = DateTime.UtcNow;
			try {
				if (source == null || !source.CanRead)
					return;
				// With clean set, the whole destination tree is deleted recursively before
				// extraction starts.
				if (clean) {
					if (Directory.Exists(destination))
						new DirectoryInfo(destination).Delete(true);
				}
				if (!Directory.Exists(destination))
					Directory.CreateDirectory(destination);
				ZipStrings.CodePage = 0;
				using (ZipInputStream zipInputStream = new ZipInputStream(source)) {
					if (totalBytes > 4294967296L)
						throw new ApplicationException(OJK.N(126754));
					ZipEntry nextEntry;
					Int32 count;
					Byte[] numArray = new Byte[2048];
					while ((nextEntry = zipInputStream.GetNextEntry()) != null) {
						if (nextEntry.IsDirectory) {
							++directoryCount;
							String path1 = EntryPath(destination, nextEntry.Name);
							if (path1 == null)
								continue;
							if (!Directory.Exists(path1)) {
								Directory.CreateDirectory(path1);
							}
						} else {
							++fileCount;
							// An entry that declares more than 64 MiB aborts the whole extraction,
							// and the finally block still logs the counters.
							if (nextEntry.Size > 67108864L)
								throw new ApplicationException(String.Format(OJK.N(126815), nextEntry.Name, Pelvedor.Util.BytesSize(nextEntry.Size)));
							String path = EntryPath(destination, nextEntry.Name);
							if (path == null)
								continue;
							// Size is negative when the archive does not record it. Such entries
							// are instead counted chunk by chunk in the copy loop against the same
							// 4 GiB total.
							if (nextEntry.Size >= 0L)
								totalBytes += nextEntry.Size;
							if (totalBytes > 4294967296L)
								throw new ApplicationException(OJK.N(126754));
							if (!Directory.Exists(Path.GetDirectoryName(path))) {
								Directory.CreateDirectory(Path.GetDirectoryName(path));
							}
							// Failures while writing this file, including the limit exception
							// raised inside the copy loop, are logged below, and extraction moves
							// on to the next entry.
							try {
								using (FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.ReadWrite)) {
									while ((count = zipInputStream.Read(numArray, 0, numArray.Length)) > 0) {
										if (nextEntry.Size >= 0L) {
											if (fileStream.Position > nextEntry.Size)
												break;
										} else {
											totalBytes += count;
											if (totalBytes > 4294967296L)
												throw new ApplicationException(OJK.N(126754));
										}
										fileStream.Write(numArray, 0, count);
									}
								}
								// A non-zero age sets the creation, write and access times to
								// local now minus age.
								if (age != TimeSpan.Zero) {
									FileInfo fileInfo1 = new FileInfo(path);
									fileInfo1.CreationTime = fileInfo1.LastWriteTime = fileInfo1.LastAccessTime = DateTime.Now.Add(-age);
								}
							}
							catch (Exception ex) {
								YK.G(ex);
							}
						}
					}
				}
			}
			finally {
				YK.QL(OJK.N(126870), Pelvedor.Util.BytesSize(totalBytes), A.TZL.Q(utcNow), fileCount, directoryCount);
			}
		}
	}
}
