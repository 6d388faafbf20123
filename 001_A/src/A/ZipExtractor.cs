/*
 * Decompresses archives held in memory or in a stream with SharpZipLib. ExtractFirstEntry and
 * DecompressGZip copy decompressed bytes through a 2048-byte buffer into a MemoryStream and return
 * the stream or its array. ExtractToFolder writes every entry of a zip stream under a target
 * folder, optionally clearing it first and back-dating file times; entries whose full path falls
 * outside the folder are skipped through IsInsideFolder, and a known size above 64 MiB ends
 * extraction. Each of the three sets ZipStrings.CodePage to 0, a process-wide setting, before
 * reading.
 */
namespace A
{
    using System;
    using System.IO;
    using ICSharpCode.SharpZipLib.GZip;
    using ICSharpCode.SharpZipLib.Zip;

    internal sealed class ZipExtractor
    {
        #region Methods (4)

        // Internal Methods (4) 

        /// <summary>
        /// expandiert ein zip-file und gibt es als Stream zurück
        /// </summary>
        internal static MemoryStream ExtractFirstEntry(
            byte[]
                data
        )
        {
            // Null data and data under 5 bytes both throw ArgumentNullException, so a 4-byte array
            // is rejected the same way as null.
            if (data == null ||
                data.Length < 5)
            {
                throw new ArgumentNullException(
                    BWU.J(
                        496816
                    )
                );
            } /* if */

            // Not in a using block because it is returned; the caller owns it and must dispose it.
            MemoryStream result = new MemoryStream();

            /* using */
            using (MemoryStream input = new MemoryStream(
                data
            ))
            /* using */
            {
                ZipStrings.CodePage = 0;
                /* using */

                using (ZipInputStream zip = new ZipInputStream(
                    input
                ))

                /* using */
                {
                    // Only the first entry is read: GetNextEntry positions the zip stream on it,
                    // and Read then yields that entry's bytes until the entry ends.
                    ZipEntry entry = zip.GetNextEntry();

                    int read;
                    byte[] buffer = new byte[2048];

                    while ((read = zip.Read(
                        buffer,
                        0,
                        buffer.Length
                    )) > 0)
                    {
                        result.Write(
                            buffer,
                            0,
                            read
                        );
                    } /* while */
                    // Rewound so the caller reads from the start. The input and zip streams are
                    // disposed on return, but result is separate from them and stays usable.
                    result.Position = 0;
                    return result;
                } /* using */
            } /* using */
        }

        /// <summary>
        /// zip-file wird entpackt und byte-Array von expandiertem file wird returned
        /// </summary>
        internal static byte[] DecompressGZip(
            byte[]
                data
        )
        {
            Pelvedor.Guard.NotNull(
                BWU.J(
                    496847
                ),
                data
            );

            /* using */
            using (MemoryStream result =
                new MemoryStream())

            /* using */
            {
                /* using */
                using (MemoryStream input = new MemoryStream(
                    data
                ))
                /* using */
                {
                    ZipStrings.CodePage = 0;
                    /* using */

                    using (GZipInputStream gzip = new GZipInputStream(
                        input
                    ))

                    /* using */
                    {
                        int read;
                        byte[] buffer = new byte[2048];

                        while ((read = gzip.Read(
                            buffer,
                            0,
                            buffer.Length
                        )) > 0)
                        {
                            result.Write(
                                buffer,
                                0,
                                read
                            );
                        } /* while */
                        result.Position = 0;
                        // ToArray copies all written bytes whatever Position is, and the array
                        // stays valid after the using blocks dispose both streams.
                        return result.ToArray();
                    } /* using */
                } /* using */
            } /* using */
        }

        /// <summary>
        /// entpackt Zip-File source in Folder folder
        /// </summary>
        internal static void ExtractToFolder(
            Stream
                source,
            string
                folder,
            bool
                clearFolder = true
        )
        {
            /* Call */
            ZipExtractor.ExtractToFolder(
                source,
                folder,
                TimeSpan.Zero,
                clearFolder
            );
        }

        /// <summary>
        /// entpackt Zip-File source in Folder folder
        /// </summary>
        internal static void ExtractToFolder(
            Stream
                source,
            string
                folder,
            TimeSpan
                fileAge,
            bool
                clearFolder = true
        )
        {
            // The counters and the start time are updated as the loop runs and are read in
            // finally, so they reach PET.TJ even when extraction returns early or stops on an
            // exception.
            long totalSize = 0;
            int directoryCount = 0;
            int fileCount = 0;

            DateTime started = DateTime.UtcNow;

            try
            {
                // A null or unreadable source returns before anything is deleted, and the finally
                // block still runs, with zero counts.
                if (source ==
                    null ||
                    source.CanRead !=
                        true)
                {
                    return;
                } /* if */

                // With clearFolder true, an existing folder is deleted recursively with everything
                // in it and then recreated below. With false, existing files stay, and entries
                // with the same name overwrite them through FileMode.Create.
                if (clearFolder == true)
                {
                    if (Directory.Exists(
                        folder
                    ) == true)
                    {
                        /* Call */
                        new DirectoryInfo(
                            folder
                        ).Delete(
                            true
                        );
                    } /* if */
                } /* if */

                if (! Directory.Exists(
                        folder
                    ))
                {
                    DirectoryInfo
                        root =
                            Directory.CreateDirectory(
                                folder
                            );
                } /* if */

                ZipStrings.CodePage = 0;

                /* using */
                using (ZipInputStream zip =
                    new ZipInputStream(
                        source
                    ))
                /* using */
                {
                    if (totalSize > 4.0 * 1024 * 1024 * 1024)
                    {
                        throw new ApplicationException(
                            BWU.J(
                                496870
                            )
                        );
                    } /* if */

                    ZipEntry
                        entry;

                    int read;
                    byte[] buffer = new byte[2048];

                    // GetNextEntry returns null after the last entry, which ends the loop. Each
                    // entry's data is read from the same zip stream before the next call.
                    while ((entry = zip.GetNextEntry()) !=
                        null)
                    {
                        if (entry.IsDirectory == true)
                        {
                            directoryCount++;
                            string
                                directoryPath =
                                    Path.Combine(
                                        folder,
                                        entry.Name
                                    );
                            // Entry names are joined to folder and checked. A name such as "../x",
                            // or an absolute path, which Path.Combine returns unchanged, resolves
                            // outside the folder and is skipped without error.
                            if (! IsInsideFolder(
                                    folder,
                                    directoryPath
                                ))
                            {
                                continue;
                            } /* if */
                            if (! Directory.Exists(
                                    directoryPath
                                ))
                            {
                                DirectoryInfo
                                    directory =
                                        Directory
                                            .CreateDirectory(
                                                directoryPath
                                            );
                            } /* if */
                        } /* if */
                        else
                        {
                            fileCount++;

                            // A declared size above 64 MiB (67,108,864 bytes) throws here, outside
                            // the per-file try, so the whole extraction ends; the finally block
                            // still runs.
                            if (entry.Size > 64 * 1024 * 1024)
                            {
                                throw new ApplicationException(
                                    String
                                        .Format(
                                            BWU.J(
                                                496931
                                            ),
                                            entry.Name,
                                            Pelvedor.Util.BytesSize(
                                                entry.Size
                                            )
                                        )
                                );
                            } /* if */

                            // Size is negative when the archive does not declare it. Only known
                            // sizes are added here; unknown ones are counted below as the bytes
                            // arrive.
                            if (entry.Size >= 0)
                            {
                                totalSize += entry.Size;
                            } /* if */
                            string
                                filePath =
                                    Path.Combine(
                                        folder,
                                        entry.Name
                                    );
                            if (! IsInsideFolder(
                                    folder,
                                    filePath
                                ))
                            {
                                continue;
                            } /* if */
                            // Parent directories are created for file entries whose directory
                            // entries are missing from the archive or come later in it.
                            if (!Directory
                                    .Exists(
                                        Path.GetDirectoryName(
                                            filePath
                                        )
                                    ))
                            {
                                DirectoryInfo
                                    parent =
                                        Directory
                                            .CreateDirectory(
                                                Path.GetDirectoryName(
                                                    filePath
                                                )
                                            );
                            } /* if */

                            // Any error opening or writing one file, including the unknown-size
                            // cap thrown below, is caught by this try. That file is left as far as
                            // it was written, and the loop moves on to the next entry.
                            try
                            {
                                /* using */
                                using (FileStream file =
                                    File.Open(
                                        filePath,
                                        FileMode.Create,
                                        FileAccess.ReadWrite
                                    ))

                                /* using */
                                {
                                    while ((read = zip.Read(
                                        buffer,
                                        0,
                                        buffer.Length
                                    )) > 0)
                                    {
                                        if (entry.Size >= 0)
                                        {
                                            // For a known size the check runs before each write
                                            // and stops copying only once the file already holds
                                            // more than Size bytes.
                                            if (file.Position > entry.Size)
                                            {
                                                break;
                                            }
                                        } /* if */
                                        else
                                        {
                                            // An entry of unknown size is held to the same 64 MiB cap
                                            // by the bytes actually written.
                                            if (file.Position + read > 64 * 1024 * 1024)
                                            {
                                                throw new ApplicationException(
                                                    String
                                                        .Format(
                                                            BWU.J(
                                                                496931
                                                            ),
                                                            entry.Name,
                                                            Pelvedor.Util.BytesSize(
                                                                file.Position + read
                                                            )
                                                        )
                                                );
                                            } /* if */
                                            totalSize += read;
                                        } /* else */
                                        file.Write(
                                            buffer,
                                            0,
                                            read
                                        );
                                    } /* while */
                                } /* using */

                                // With a non-zero fileAge, creation, last-write and last-access
                                // times are all set to local now minus fileAge; a fileAge of two
                                // days dates the file two days back. This runs after the using
                                // block has closed the file, so the writes cannot overwrite these
                                // times. The first overload passes TimeSpan.Zero and leaves the
                                // times as written.
                                if (fileAge != TimeSpan.Zero)
                                {
                                    FileInfo
                                        info =
                                            new FileInfo(
                                                filePath
                                            );
                                    info.CreationTime =
                                        info.LastWriteTime =
                                            info.LastAccessTime =
                                                DateTime
                                                    .Now
                                                    .Add(
                                                        -fileAge
                                                    );
                                } /* if */
                            } /* try */
                            catch (Exception
                                ex)
                            {
                                PET log = PET.V(
                                    ex
                                );
                            } /* catch */
                        } /* else */
                    } /* while */
                } /* using */
            } /* try */
            finally
            {
                PET summary = PET.TJ(
                    BWU.J(
                        496986
                    ),
                    new object[]{Pelvedor.Util.BytesSize(
                        totalSize
                    ), TZL.Q(
                        started
                    ), fileCount, directoryCount}
                );
            } /* finally */
        }

        private static bool IsInsideFolder(
            string
                folder,
            string
                path
        )
        {
            // Full paths are compared ordinally, so case must match even where the file system
            // ignores it. The root gets exactly one trailing separator, so a sibling does not
            // pass. Example: with folder C:\out, C:\out\a.txt starts with C:\out\ and passes,
            // while C:\out2\a.txt fails, and so does C:\out itself.
            string root = Path.GetFullPath(
                folder
            ).TrimEnd(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar
            ) + Path.DirectorySeparatorChar;

            return Path.GetFullPath(
                path
            ).StartsWith(
                root,
                StringComparison.Ordinal
            );
        }

        #endregion Methods
    } /* class */
} /* namespace */
