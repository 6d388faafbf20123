/*
 * Unpacks compressed data with SharpZipLib: the first entry of a zip into memory, a gzip payload
 * into a byte array, or a whole zip archive into a directory. Directory extraction can clear the
 * target first and skips entries whose paths resolve outside it. It caps each file at 64MB and the
 * running total at 4GB, can backdate file times, and logs a summary of bytes, duration, files and
 * folders in a finally block. The static ZipStrings.CodePage is set before each SharpZipLib stream
 * is opened.
 */
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using Exceptions = System.Exception;

namespace Pelvedor
{
    internal sealed class ZipUtility
    {
        /// <summary>
        /// Returns a new MemoryStream, rewound to 0, holding the first entry's bytes; the caller
        /// owns it and must dispose it. Input that is null or shorter than 5 bytes is rejected with
        /// ArgumentNullException.
        /// </summary>
        internal static MemoryStream ExtractFirstEntry(byte[] zipContent)
        {
            if (zipContent == null || zipContent.Length < 5)
            {
                throw new System.ArgumentNullException("zipSignature");
            }

            MemoryStream stream = new MemoryStream();
            using (MemoryStream ms = new MemoryStream(zipContent))
            {
                ZipStrings.CodePage = 0;
                using (ZipInputStream s = new ZipInputStream(ms))
                {
                    ZipEntry theEntry = s.GetNextEntry();
                    int size;
                    byte[] data = new byte[2048];
                    // Read returns 0 at the end of the current entry, so only the first entry is
                    // copied.
                    while ((size = s.Read(data, 0, data.Length)) > 0)
                    {
                        stream.Write(data, 0, size);
                    }

                    stream.Position = 0;
                    return stream;
                }
            }
        }

        /// <summary>
        /// Decompresses a whole gzip payload into a new array; null input fails the guard before
        /// any stream is opened.
        /// </summary>
        internal static byte[] GZipDecompress(byte[] zippedContent)
        {
            Guard.NotNull("zippedContent", zippedContent);
            using (MemoryStream decompressedStream = new MemoryStream())
            {
                using (MemoryStream ms = new MemoryStream(zippedContent))
                {
                    ZipStrings.CodePage = 0;
                    using (GZipInputStream s = new GZipInputStream(ms))
                    {
                        int size;
                        byte[] data = new byte[2048];
                        while ((size = s.Read(data, 0, data.Length)) > 0)
                        {
                            decompressedStream.Write(data, 0, size);
                        }

                        decompressedStream.Position = 0;
                        return decompressedStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// A zero TimeSpan tells the main overload to leave file times as written.
        /// </summary>
        internal static void ExtractZipToDirectory(Stream zipStream, string targetDirectory, bool deleteExisting = true)
        {
            ExtractZipToDirectory(zipStream, targetDirectory, System.TimeSpan.Zero, deleteExisting);
        }

        /// <summary>
        /// Extracts every entry under targetDirectory. A null or unreadable stream does nothing
        /// besides the final log line. Limit breaches that escape the inner catch propagate as
        /// ApplicationException and leave files already written in place.
        /// </summary>
        internal static void ExtractZipToDirectory(Stream zipStream, string targetDirectory, System.TimeSpan fileAge, bool deleteExisting = true)
        {
            // These counters feed the summary logged in finally, which runs on success and on any
            // exception.
            long totalBytes = 0;
            int folderCount = 0;
            int fileCount = 0;
            System.DateTime startDateTime = System.DateTime.UtcNow;
            try
            {
                // 4L << 30 is 4,294,967,296 bytes and 64L << 20 is 67,108,864 bytes; the long
                // literals keep the shifts from overflowing int.
                const long fourGB = 4L << 30;
                const long sixtyfourMB = 64L << 20;
                if (zipStream != null && zipStream.CanRead)
                {
                    if (deleteExisting)
                    {
                        if (Directory.Exists(targetDirectory))
                        {
                            // With deleteExisting, the whole existing tree is removed recursively
                            // before extraction.
                            new System.IO.DirectoryInfo(targetDirectory).Delete(true);
                        }
                    }

                    if (!Directory.Exists(targetDirectory))
                    {
                        Directory.CreateDirectory(targetDirectory);
                    }

                    string basePath = Path.GetFullPath(targetDirectory);
                    // The trailing separator makes the prefix test exact: base "/data/out/" does
                    // not match "/data/outside/a.txt", which a bare "/data/out" would.
                    if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), System.StringComparison.Ordinal))
                    {
                        basePath += Path.DirectorySeparatorChar;
                    }

                    ZipStrings.CodePage = 0;
                    using (ZipInputStream s = new ZipInputStream(zipStream))
                    {
                        ZipEntry theEntry;
                        int size;
                        byte[] data = new byte[2048];

                        while ((theEntry = s.GetNextEntry()) != null)
                        {
                            // This is checked before each entry against the bytes counted so far.
                            // The entry that pushed the total past 4GB is still written and the
                            // next one stops the run, including after an unknown-size file whose
                            // own 4GB exception was caught below.
                            if (totalBytes > fourGB)
                            {
                                throw new System.ApplicationException("More than 4GB is being extracted!");
                            }

                            if (theEntry.IsDirectory)
                            {
                                string folder = Path.Combine(targetDirectory, theEntry.Name);
                                // Entries such as "../a.txt", or a rooted name elsewhere, resolve
                                // outside basePath; they are logged, skipped and not counted.
                                if (!IsInsideDirectory(basePath, folder))
                                {
                                    A.QXL.LE("ExtractZipToDirectory() skipping entry [{0}] outside target folder.", new object[] { theEntry.Name });
                                    continue;
                                }

                                folderCount++;
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                }
                            }
                            else
                            {
                                string fileName = Path.Combine(targetDirectory, theEntry.Name);
                                // This is the same containment test as for folders; skipped files
                                // are not counted.
                                if (!IsInsideDirectory(basePath, fileName))
                                {
                                    A.QXL.LE("ExtractZipToDirectory() skipping entry [{0}] outside target folder.", new object[] { theEntry.Name });
                                    continue;
                                }

                                fileCount++;

                                // Size is -1 when the header gives no length. Such entries pass
                                // this check and are counted and capped as they are read below.
                                if (theEntry.Size > sixtyfourMB)
                                {
                                    // This throw sits outside the inner try, so a declared size
                                    // over the limit aborts the whole extraction.
                                    throw new System.ApplicationException(System.String.Format("File '{0}' exceeds 64MB limit, which is {1}", theEntry.Name, ByteFormatter.Format(theEntry.Size)));
                                }

                                // Declared sizes are added up front; unknown sizes are added chunk
                                // by chunk in the read loop.
                                if (theEntry.Size >= 0)
                                {
                                    totalBytes += theEntry.Size;
                                }

                                // Missing parent folders are created, since a file entry may
                                // arrive without a directory entry before it.
                                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                                {
                                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                                }

                                try
                                {
                                    // FileMode.Create overwrites an existing file of the same
                                    // name.
                                    using (FileStream streamWriter = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite))
                                    {
                                        while ((size = s.Read(data, 0, data.Length)) > 0)
                                        {
                                            if (theEntry.Size >= 0)
                                            {
                                                // For a declared size, reading stops once the bytes
                                                // written exceed it.
                                                if(streamWriter.Position > theEntry.Size)
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // For an unknown size, the cap is checked before
                                                // each write. At position 67,108,000, a 2048-byte
                                                // chunk would reach 67,110,048, which is past
                                                // 67,108,864, so it throws.
                                                if (streamWriter.Position + size > sixtyfourMB)
                                                {
                                                    throw new System.ApplicationException(System.String.Format("File '{0}' exceeds 64MB limit, which is {1}", theEntry.Name, ByteFormatter.Format(streamWriter.Position + size)));
                                                }
                                                totalBytes += size;
                                                if (totalBytes > fourGB)
                                                {
                                                    throw new System.ApplicationException("More than 4GB is being extracted!");
                                                }
                                            }
                                            streamWriter.Write(data, 0, size);
                                        }
                                    }

                                    if (fileAge != System.TimeSpan.Zero)
                                    {
                                        System.IO.FileInfo fi = new System.IO.FileInfo(fileName);             
                                        // Backdates all three times by fileAge from local now; for
                                        // example, a one-day fileAge makes the file look a day
                                        // old.
                                        fi.CreationTime = fi.LastWriteTime = fi.LastAccessTime = System.DateTime.Now.Add(-fileAge);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    A.QXL.G(ex);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                A.QXL.LE("ExtractZipToDirectory() exiting. [{0}] extracted, [{1}], [{2}] files [{3}] folders.", new object[] { ByteFormatter.Format(totalBytes), SharedUtil.DurationSince(startDateTime), fileCount, folderCount });    
            }
        }

        /// <summary>
        /// GetFullPath resolves "." and ".." segments first; the ordinal prefix test is
        /// case-sensitive.
        /// </summary>
        private static bool IsInsideDirectory(string basePath, string path)
        {
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
        }
    }
}
